/*
 * Builds the side menu of eBay message categories for one selected eBay account, or for all of the
 * user's accounts, with counts fetched from several message services. InitializeAsync and
 * RefreshDataFromAPIAsync both ask CacheHelper for a list stored under a key built by GetParamKey,
 * passing GetDataFromAPIAsync as the loader. They then copy the result into the bound
 * EbayMsgMenuCollection while IsBusy is set. GetDataFromAPIAsync makes five sequential service
 * calls and assembles one flat list of fixed, flag, folder, tag, queue and trash entries, in that
 * order. RefreshCommand exposes the refresh path to the view.
 */
using Newtonsoft.Json;
using PelvaLia.Helpers;
using PelvaLia.Models;
using PelvaLia.ParamModels;
using PelvaLia.Services;
using I18NPortable;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace PelvaLia.ViewModels
{
    /// <summary>
    /// View model behind the eBay message menu. It keeps no account state of its own: every method
    /// reads the current selection from AppPreferences and UserInfoPreferences each time it runs,
    /// so a change of selected account is picked up on the next load.
    /// </summary>
    public class EbayMsgMenuViewModel : BaseViewModel
    {
        /// <summary>
        /// Backing field for RefreshCommand. It stays null until the getter first runs and creates
        /// the command.
        /// </summary>
        ICommand refreshCommand;
        /// <summary>
        /// Starts as an empty collection, so the load methods can call Clear and Add on it without
        /// a null check even before any data has arrived.
        /// </summary>
        ObservableCollection<EbayMsgMenuEntity> ebayMsgMenuCollection = new ObservableCollection<EbayMsgMenuEntity>();
        /// <summary>
        /// The load methods change the contents of this same instance rather than assigning a new
        /// one, so the view learns of new items through the collection's own change events. The
        /// setter's property-change notice only fires when a whole new collection is assigned.
        /// </summary>
        public ObservableCollection<EbayMsgMenuEntity> EbayMsgMenuCollection
        {
            get { return ebayMsgMenuCollection; }
            set
            {
                ebayMsgMenuCollection = value;
                RaisePropertyChanged(() => EbayMsgMenuCollection);
            }
        }

        internal int ItemIndex
        {
            get;
            set;
        }

        /// <summary>
        /// First load of the menu. The cache key joins a fixed prefix with GetParamKey, so each
        /// distinct set of account keys gets its own entry. The other arguments are the loader, a
        /// point five minutes from now, and false. This path differs from RefreshDataFromAPIAsync
        /// only in that last argument, which is true there.
        /// </summary>
        public override async void InitializeAsync()
        {
            IsBusy = true;
            var result = await CacheHelper.GetOrSetAsync("PelvaLia.ViewModels.EbayMsgMenuViewModel.EbayMsgMenuCollection" + GetParamKey(), GetDataFromAPIAsync, DateTime.Now.AddMinutes(5), false);
            // Clearing happens before the null check on purpose. If the loader failed and returned
            // null, the menu is left empty instead of showing entries that belong to a previous
            // account selection.
            EbayMsgMenuCollection.Clear();

            if (result is null)
            {
                IsBusy = false;
                return;
            }
            foreach (var item in result)
            {
                EbayMsgMenuCollection.Add(item);
            };

            // Keeps IsBusy true for an extra half second after the items are added. Only the
            // success path has this delay; the null path resets IsBusy at once.
            await Task.Delay(500);
            IsBusy = false;
        }

        /// <summary>
        /// Loader handed to CacheHelper. It awaits five service calls one after another: menu
        /// counts, flag counts, custom folders, custom tags and send-queue counts. It then builds
        /// the menu list in a fixed order. Any exception from any of these calls is logged and
        /// turns into a null result, which both callers treat as "show nothing". A call that
        /// returns IsSuccess false does not throw; it only changes which entries get added.
        /// </summary>
        async Task<List<EbayMsgMenuEntity>> GetDataFromAPIAsync()
        {
            try
            {
                List<EbayMsgMenuEntity> ebayMsgMenuList = new List<EbayMsgMenuEntity>();

                EbayMsgMenuCountGetParam paramEbayMsgMenuCount = new EbayMsgMenuCountGetParam();
                // Account scope rule, repeated for every request below and in GetParamKey. A
                // non-empty selected EbayUserKey narrows the request to that single key; otherwise
                // the whole UserInfoPreferences.EbayUserKeyList is sent. Keeping GetParamKey on
                // the same rule means the cache key always matches the scope of the data stored
                // under it.
                if (AppPreferences.CurrentSelectedEbayUser.EbayUserKey != Guid.Empty)
                {
                    paramEbayMsgMenuCount.EbayUserKeyList = new List<Guid>() { AppPreferences.CurrentSelectedEbayUser.EbayUserKey };
                }
                else
                {
                    paramEbayMsgMenuCount.EbayUserKeyList = UserInfoPreferences.EbayUserKeyList;
                }

                var resultEbayMsgMenuCount = await EbayMsgService.GetEbayMsgMenuCountAsync(paramEbayMsgMenuCount);

                #region List view business
                ///Danh sách MenuItem trên menu ebay
                EbayMsgCategoryCountSearchParam categoryCountSearchParam = new EbayMsgCategoryCountSearchParam();
                if (AppPreferences.CurrentSelectedEbayUser.EbayUserKey != Guid.Empty)
                {
                    categoryCountSearchParam.EbayUserKeyList = new List<Guid>() { AppPreferences.CurrentSelectedEbayUser.EbayUserKey };
                }
                else
                {
                    categoryCountSearchParam.EbayUserKeyList = UserInfoPreferences.EbayUserKeyList;
                }
                var resultSearchEbayMsgFlagCount = await EbayMsgService.SearchEbayMsgFlagCountAsync(categoryCountSearchParam);
                // The folder and tag requests apply the same account-scope rule inline through a
                // conditional expression, placing the result in an EbayUserKeys property instead
                // of EbayUserKeyList.
                var resultSearchEbayMsgFolderCustom = await EbayMsgFolderService.SearchEbayMsgPAFolderCustomAsync(new FolderSearchParam
                {
                    EbayUserKeys = AppPreferences.CurrentSelectedEbayUser.EbayUserKey != Guid.Empty ?
                    new List<Guid>() { AppPreferences.CurrentSelectedEbayUser.EbayUserKey } : UserInfoPreferences.EbayUserKeyList
                });

                var resultSearchEbayMsgTagCustom = await EbayMsgTagService.SearchEbayMsgTagCustomAsync(new EbayMsgTagCustomSearchParam
                {
                    EbayUserKeys = AppPreferences.CurrentSelectedEbayUser.EbayUserKey != Guid.Empty ?
                    new List<Guid>() { AppPreferences.CurrentSelectedEbayUser.EbayUserKey } : UserInfoPreferences.EbayUserKeyList
                });

                // Queue and log counts cover a rolling window measured in UTC, from thirty days
                // before the call up to the call itself. SearchType is fixed at 0.
                EbayMsgQueueCountParam ebayMsgQueueCountParam = new EbayMsgQueueCountParam();
                ebayMsgQueueCountParam.SearchType = 0;
                ebayMsgQueueCountParam.StartDate = DateTime.UtcNow.AddDays(-30);
                ebayMsgQueueCountParam.EndDate = DateTime.UtcNow;
                if (AppPreferences.CurrentSelectedEbayUser.EbayUserKey != Guid.Empty)
                {
                    ebayMsgQueueCountParam.EbayUserKeyList = new List<Guid>() { AppPreferences.CurrentSelectedEbayUser.EbayUserKey };
                }
                else
                {
                    ebayMsgQueueCountParam.EbayUserKeyList = UserInfoPreferences.EbayUserKeyList;
                }

                var resultEbayQueue = await EbayMsgService.GetEbayMsgQueueCount(ebayMsgQueueCountParam);

                #endregion
                ///Hien thi danh sách Menu bên EBay
                if (resultEbayMsgMenuCount.IsSuccess)
                {
                    // When the count call succeeds, each fixed entry shows "unread/total" built
                    // from a pair of fields on the result. For example, Unread 3 and Inbox 10 give
                    // "3/10". MenuLevel gives the nesting depth shown in the menu. Inbox and
                    // Customer are at 0. BeforeSale, AfterSale and Category sit at 1 below
                    // Customer, and General, Payment, Shipping and Multiple sit at 2 below
                    // Category. Ebay is at 0 with HighPriority and Other at 1 below it, and the
                    // sent entry is at 0.
                    ebayMsgMenuList.Add(new EbayMsgMenuEntity
                    {
                        MenuName = I18N.Current["Inbox"],
                        MenuLevel = 0,
                        RecordCount = resultEbayMsgMenuCount.Data.Unread + "/" + resultEbayMsgMenuCount.Data.Inbox,
                        CataLog = EbayMsgCataLog.Inbox,
                        MenuIcon = "ic_message_read.png"
                    });
                    ebayMsgMenuList.Add(new EbayMsgMenuEntity
                    {
                        MenuName = I18N.Current["Customer"],
                        MenuLevel = 0,
                        RecordCount = resultEbayMsgMenuCount.Data.UnreadFromBuyer + "/" + resultEbayMsgMenuCount.Data.FromBuyer,
                        CataLog = EbayMsgCataLog.Customer,
                        MenuIcon = "ic_message_read.png"
                    });
                    ebayMsgMenuList.Add(new EbayMsgMenuEntity
                    {
                        MenuName = I18N.Current["BeforeSale"],
                        MenuLevel = 1,
                        RecordCount = resultEbayMsgMenuCount.Data.UnreadBeforeSale + "/" + resultEbayMsgMenuCount.Data.BeforeSale,
                        CataLog = EbayMsgCataLog.BeforeSale,
                        MenuIcon = "ic_message_read.png"
                    });
                    ebayMsgMenuList.Add(new EbayMsgMenuEntity
                    {
                        MenuName = I18N.Current["AfterSale"],
                        MenuLevel = 1,
                        RecordCount = resultEbayMsgMenuCount.Data.UnreadAfterSale + "/" + resultEbayMsgMenuCount.Data.AfterSale,
                        CataLog = EbayMsgCataLog.AfterSale,
                        MenuIcon = "ic_message_read.png"
                    });
                    // Category only heads its level-2 children, so its count text is empty in both
                    // branches.
                    ebayMsgMenuList.Add(new EbayMsgMenuEntity { MenuName = I18N.Current["Category"], MenuLevel = 1, RecordCount = "", CataLog = EbayMsgCataLog.Category, MenuIcon = "ic_message_read.png" });
                    ebayMsgMenuList.Add(new EbayMsgMenuEntity
                    {
                        MenuName = I18N.Current["General"],
                        MenuLevel = 2,
                        RecordCount = resultEbayMsgMenuCount.Data.UnreadGeneral + "/" + resultEbayMsgMenuCount.Data.General,
                        CataLog = EbayMsgCataLog.General,
                        MenuIcon = "ic_message_read.png"
                    });
                    ebayMsgMenuList.Add(new EbayMsgMenuEntity
                    {
                        MenuName = I18N.Current["Payment"],
                        MenuLevel = 2,
                        RecordCount = resultEbayMsgMenuCount.Data.UnreadPayment + "/" + resultEbayMsgMenuCount.Data.Payment,
                        CataLog = EbayMsgCataLog.Payment,
                        MenuIcon = "ic_message_read.png"
                    });
                    ebayMsgMenuList.Add(new EbayMsgMenuEntity
                    {
                        MenuName = I18N.Current["Shipping"],
                        MenuLevel = 2,
                        RecordCount = resultEbayMsgMenuCount.Data.UnreadShipping + "/" + resultEbayMsgMenuCount.Data.Shipping,
                        CataLog = EbayMsgCataLog.Shipping,
                        MenuIcon = "ic_message_read.png"
                    });
                    ebayMsgMenuList.Add(new EbayMsgMenuEntity
                    {
                        MenuName = I18N.Current["Multiple"],
                        MenuLevel = 2,
                        RecordCount = resultEbayMsgMenuCount.Data.UnreadMultipleItemShipping + "/" + resultEbayMsgMenuCount.Data.MultipleItemShipping,
                        CataLog = EbayMsgCataLog.Multiple,
                        MenuIcon = "ic_message_read.png"
                    });
                    // Unlike the other entries, this name is a literal and is not looked up
                    // through I18N.
                    ebayMsgMenuList.Add(new EbayMsgMenuEntity
                    {
                        MenuName = "Ebay",
                        MenuLevel = 0,
                        RecordCount = resultEbayMsgMenuCount.Data.UnreadFromEbay + "/" + resultEbayMsgMenuCount.Data.FromEbay,
                        CataLog = EbayMsgCataLog.Ebay,
                        MenuIcon = "ic_message_read.png"
                    });
                    ebayMsgMenuList.Add(new EbayMsgMenuEntity
                    {
                        MenuName = I18N.Current["HighPriority"],
                        MenuLevel = 1,
                        RecordCount = resultEbayMsgMenuCount.Data.UnreadHighPriority + "/" + resultEbayMsgMenuCount.Data.HighPriority,
                        CataLog = EbayMsgCataLog.HighPriority,
                        MenuIcon = "ic_message_read.png"
                    });
                    ebayMsgMenuList.Add(new EbayMsgMenuEntity
                    {
                        MenuName = I18N.Current["Other"],
                        MenuLevel = 1,
                        RecordCount = resultEbayMsgMenuCount.Data.UnreadOther + "/" + resultEbayMsgMenuCount.Data.Other,
                        CataLog = EbayMsgCataLog.Other,
                        MenuIcon = "ic_message_read.png"
                    });
                    // The sent entry shows a single total, not an unread/total pair.
                    ebayMsgMenuList.Add(new EbayMsgMenuEntity
                    {
                        MenuName = I18N.Current["HasBeenSent"],
                        MenuLevel = 0,
                        RecordCount = $"{resultEbayMsgMenuCount.Data.Sent}",
                        CataLog = EbayMsgCataLog.Sent,
                        MenuIcon = "ic_message_read.png"
                    });
                }
                else
                {
                    // If the count call fails, the same fixed entries are still added, in the same
                    // order and at the same levels, with "0/0" counts. The menu layout therefore
                    // stays stable while the numbers are missing. In this branch the sent entry
                    // also shows "0/0", and the Category entry has an empty MenuIcon.
                    ebayMsgMenuList.Add(new EbayMsgMenuEntity
                    {
                        MenuName = I18N.Current["Inbox"],
                        MenuLevel = 0,
                        RecordCount = "0/0",
                        CataLog = EbayMsgCataLog.Inbox,
                        MenuIcon = "ic_message_read.png"
                    });
                    ebayMsgMenuList.Add(new EbayMsgMenuEntity
                    {
                        MenuName = I18N.Current["Customer"],
                        MenuLevel = 0,
                        RecordCount = "0/0",
                        CataLog = EbayMsgCataLog.Customer,
                        MenuIcon = "ic_message_read.png"
                    });
                    ebayMsgMenuList.Add(new EbayMsgMenuEntity
                    {
                        MenuName = I18N.Current["BeforeSale"],
                        MenuLevel = 1,
                        RecordCount = "0/0",
                        CataLog = EbayMsgCataLog.BeforeSale,
                        MenuIcon = "ic_message_read.png"
                    });
                    ebayMsgMenuList.Add(new EbayMsgMenuEntity
                    {
                        MenuName = I18N.Current["AfterSale"],
                        MenuLevel = 1,
                        RecordCount = "0/0",
                        CataLog = EbayMsgCataLog.AfterSale,
                        MenuIcon = "ic_message_read.png"
                    });
                    ebayMsgMenuList.Add(new EbayMsgMenuEntity
                    {
                        MenuName = I18N.Current["Category"],
                        MenuLevel = 1,
                        RecordCount = "",
                        CataLog = EbayMsgCataLog.Category,
                        MenuIcon = ""
                    });
                    ebayMsgMenuList.Add(new EbayMsgMenuEntity
                    {
                        MenuName = I18N.Current["General"],
                        MenuLevel = 2,
                        RecordCount = "0/0",
                        CataLog = EbayMsgCataLog.General,
                        MenuIcon = "ic_message_read.png"
                    });
                    ebayMsgMenuList.Add(new EbayMsgMenuEntity
                    {
                        MenuName = I18N.Current["Payment"],
                        MenuLevel = 2,
                        RecordCount = "0/0",
                        CataLog = EbayMsgCataLog.Payment,
                        MenuIcon = "ic_message_read.png"
                    });
                    ebayMsgMenuList.Add(new EbayMsgMenuEntity
                    {
                        MenuName = I18N.Current["Shipping"],
                        MenuLevel = 2,
                        RecordCount = "0/0",
                        CataLog = EbayMsgCataLog.Shipping,
                        MenuIcon = "ic_message_read.png"
                    });
                    ebayMsgMenuList.Add(new EbayMsgMenuEntity
                    {
                        MenuName = I18N.Current["Multiple"],
                        MenuLevel = 2,
                        RecordCount = "0/0",
                        CataLog = EbayMsgCataLog.Multiple,
                        MenuIcon = "ic_message_read.png"
                    });
                    ebayMsgMenuList.Add(new EbayMsgMenuEntity
                    {
                        MenuName = "Ebay",
                        RecordCount = "0/0",
                        MenuLevel = 0,
                        CataLog = EbayMsgCataLog.Ebay,
                        MenuIcon = "ic_message_read.png"
                    });
                    ebayMsgMenuList.Add(new EbayMsgMenuEntity
                    {
                        MenuName = I18N.Current["HighPriority"],
                        MenuLevel = 1,
                        RecordCount = "0/0",
                        CataLog = EbayMsgCataLog.HighPriority,
                        MenuIcon = "ic_message_read.png"
                    });
                    ebayMsgMenuList.Add(new EbayMsgMenuEntity
                    {
                        MenuName = I18N.Current["Other"],
                        MenuLevel = 1,
                        RecordCount = "0/0",
                        CataLog = EbayMsgCataLog.Other,
                        MenuIcon = "ic_message_read.png"
                    });
                    ebayMsgMenuList.Add(new EbayMsgMenuEntity
                    {
                        MenuName = I18N.Current["HasBeenSent"],
                        MenuLevel = 0,
                        RecordCount = "0/0",
                        CataLog = EbayMsgCataLog.Sent,
                        MenuIcon = "ic_message_read.png"
                    });
                }

                // The flag entries have no MenuLevel set, unlike the fixed entries above. The
                // Unread entry is added whenever this call succeeds, even when its count is 0. The
                // flagged and colour entries appear only when their count is above zero.
                if (resultSearchEbayMsgFlagCount.IsSuccess)
                {
                    var temp = resultSearchEbayMsgFlagCount.Data;
                    ebayMsgMenuList.Add(new EbayMsgMenuEntity
                    {
                        MenuName = I18N.Current["Unread"],
                        RecordCount = $"{temp.Unread}",
                        CataLog = EbayMsgCataLog.Unread,
                        MenuIcon = "ic_message_read.png"
                    });

                    if (resultSearchEbayMsgFlagCount.Data.EbayFlagged > 0)
                    {
                        ebayMsgMenuList.Add(new EbayMsgMenuEntity
                        {
                            MenuName = I18N.Current["Flag"],
                            RecordCount = $"{temp.EbayFlagged}",
                            CataLog = EbayMsgCataLog.EbayFlagged,
                            MenuIcon = "ic_message_read.png"
                        });
                    }
                    // The four colour entries share CataLog.Color and differ only by their Color
                    // value. Whatever handles a tap on one of these entries must read Color to
                    // know which flag was chosen. Their names are wrapped in brackets, such as "[
                    // Blue ]".
                    if (resultSearchEbayMsgFlagCount.Data.Blue > 0)
                    {
                        ebayMsgMenuList.Add(new EbayMsgMenuEntity
                        {
                            MenuName = $@"[ {I18N.Current["Blue"]} ]",
                            RecordCount = $"{temp.Blue}",
                            CataLog = EbayMsgCataLog.Color,
                            Color = FlagColor.Blue,
                            MenuIcon = "ic_message_read.png"
                        });
                    }
                    if (resultSearchEbayMsgFlagCount.Data.Green > 0)
                    {
                        ebayMsgMenuList.Add(new EbayMsgMenuEntity
                        {
                            MenuName = $@"[ {I18N.Current["Green"]} ]",
                            RecordCount = $"{temp.Green}",
                            CataLog = EbayMsgCataLog.Color,
                            Color = FlagColor.Green,
                            MenuIcon = "ic_message_read.png"
                        });
                    }
                    if (resultSearchEbayMsgFlagCount.Data.Orange > 0)
                    {
                        ebayMsgMenuList.Add(new EbayMsgMenuEntity
                        {
                            MenuName = $@"[ {I18N.Current["Orange"]} ]",
                            RecordCount = $"{temp.Orange}",
                            CataLog = EbayMsgCataLog.Color,
                            Color = FlagColor.Orange,
                            MenuIcon = "ic_message_read.png"
                        });
                    }
                    if (resultSearchEbayMsgFlagCount.Data.Violet > 0)
                    {
                        ebayMsgMenuList.Add(new EbayMsgMenuEntity
                        {
                            MenuName = $@"[ {I18N.Current["Violet"]} ]",
                            RecordCount = $"{temp.Violet}",
                            CataLog = EbayMsgCataLog.Color,
                            Color = FlagColor.Violet,
                            MenuIcon = "ic_message_read.png"
                        });
                    }
                }

                // One entry is added per custom folder with a positive Total; folders with a total
                // of 0 are left out. Each entry carries its EbayMsgPAFolderKey so the chosen
                // folder can be identified later. The entries keep the order in which the service
                // returned them.
                if (resultSearchEbayMsgFolderCustom.IsSuccess)
                {
                    foreach (var item in resultSearchEbayMsgFolderCustom.Data)
                    {
                        if (item.Total > 0)
                        {
                            ebayMsgMenuList.Add(new EbayMsgMenuEntity
                            {
                                MenuName = item.FolderName,
                                RecordCount = $"{item.Total}",
                                CataLog = EbayMsgCataLog.EbayMsgFolder,
                                EbayMsgPAFolderKey = item.EbayMsgPAFolderKey,
                                MenuIcon = "ic_message_read.png"
                            });
                        }
                    }
                }

                // Same pattern for custom tags. Only tags with a positive TotalCount are added,
                // and each one carries its EbayMsgTagKey so that the tag can be identified later.
                if (resultSearchEbayMsgTagCustom.IsSuccess)
                {
                    foreach (var item in resultSearchEbayMsgTagCustom.Data)
                    {
                        if (item.TotalCount > 0)
                        {
                            ebayMsgMenuList.Add(new EbayMsgMenuEntity
                            {
                                MenuName = item.EbayMsgTag,
                                RecordCount = $"{item.TotalCount}",
                                CataLog = EbayMsgCataLog.EbayMsgTag,
                                EbayMsgTagKey = item.EbayMsgTagKey,
                                MenuIcon = "ic_message_read.png"
                            });
                        }
                    }
                }


                #region Send menu
                // The send queue and the send log each get an entry only when their count inside
                // the thirty-day window is above zero. If the queue call fails, neither entry
                // appears.
                if (resultEbayQueue.IsSuccess)
                {
                    bool loadQueue = resultEbayQueue.Data.Queue > 0;

                    if (loadQueue)
                    {
                        ebayMsgMenuList.Add(new EbayMsgMenuEntity
                        {
                            MenuName = I18N.Current["SendQueue"],
                            RecordCount = $"{resultEbayQueue.Data.Queue}",
                            CataLog = EbayMsgCataLog.Queue,
                            MenuIcon = "ic_message_read.png"
                        });
                    }

                    if (resultEbayQueue.Data.Log > 0)
                    {
                        ebayMsgMenuList.Add(new EbayMsgMenuEntity
                        {
                            MenuName = I18N.Current["SendLog"],
                            RecordCount = $"{resultEbayQueue.Data.Log}",
                            CataLog = EbayMsgCataLog.Log,
                            MenuIcon = "ic_message_read.png"
                        });
                    }
                }
                #endregion

                // The count result is checked again here because the recycle bin entry goes at the
                // very end of the list, after the flag, folder, tag and queue entries. It is added
                // only when the count call succeeded and Trash is above zero.
                if (resultEbayMsgMenuCount.IsSuccess && resultEbayMsgMenuCount.Data.Trash > 0)
                {
                    ebayMsgMenuList.Add(new EbayMsgMenuEntity
                    {
                        MenuName = I18N.Current["RecycleBin"],
                        RecordCount = $"{resultEbayMsgMenuCount.Data.Trash}",
                        CataLog = EbayMsgCataLog.Trash,
                        MenuIcon = "ic_message_read.png"
                    });
                }

                return ebayMsgMenuList;
            }
            catch (Exception ex)
            {
                // The full exception text is logged and null is returned, so the caller ends up
                // with an empty menu and IsBusy reset.
                LoggerHelper.Current.Error(ex.ToString());
                return null;
            }
        }

        /// <summary>
        /// Bound to RefreshCommand. It uses the same cache key, loader and five-minute point as
        /// InitializeAsync and passes true as the last argument instead of false. After that it
        /// clears and refills the collection in exactly the same way, so a failed load leaves the
        /// menu empty.
        /// </summary>
        public async void RefreshDataFromAPIAsync()
        {
            IsBusy = true;
            var result = await CacheHelper.GetOrSetAsync("PelvaLia.ViewModels.EbayMsgMenuViewModel.EbayMsgMenuCollection" + GetParamKey(), GetDataFromAPIAsync, DateTime.Now.AddMinutes(5), true);
            EbayMsgMenuCollection.Clear();

            if (result is null)
            {
                IsBusy = false;
                return;
            }
            foreach (var item in result)
            {
                EbayMsgMenuCollection.Add(item);
            };

            await Task.Delay(500);
            IsBusy = false;
        }

        /// <summary>
        /// Builds the account-dependent part of the cache key. The key list chosen by the same rule
        /// as the requests is serialized to JSON and hashed with EncryptHelper.GetMD5. A single
        /// selected account and the full list therefore give different keys, and the same set of
        /// keys in the same order always gives the same key. If the order of
        /// UserInfoPreferences.EbayUserKeyList changes, the serialized text changes, and so does
        /// the key.
        /// </summary>
        public string GetParamKey()
        {
            List<Guid> listUserKeySelected = new List<Guid>();
            if (AppPreferences.CurrentSelectedEbayUser.EbayUserKey != Guid.Empty)
            {
                listUserKeySelected = new List<Guid>() { AppPreferences.CurrentSelectedEbayUser.EbayUserKey };
            }
            else
            {
                listUserKeySelected = UserInfoPreferences.EbayUserKeyList;
            }

            string fileCacheName = EncryptHelper.GetMD5(JsonConvert.SerializeObject(listUserKeySelected));

            return fileCacheName;
        }

        public ICommand RefreshCommand
        {
            // The command is created lazily on the first read of this property and cached in
            // refreshCommand, so every later read returns the same instance. Each execution starts
            // a new RefreshDataFromAPIAsync run.
            get { return refreshCommand ?? (refreshCommand = new Command(RefreshDataFromAPIAsync)); }
        }

    }
}
