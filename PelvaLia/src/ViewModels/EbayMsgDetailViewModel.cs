/*
 * Shows one message record from the local SQLite store and lets the user step through a search
 * result, delete it, flag it or mark it read. The constructor keeps only the key, the 1-based
 * position and the search parameters, and Initialize then loads the full record with its body and
 * folder name. Previous and next run the stored search again with a page size of 1, so the page
 * number equals the record's position, and then swap in the new entity and title. Each remote
 * action that succeeds updates the entity, writes it back to SQLite and sends a notice so that
 * list views can follow.
 */
#region

using FormsToolkit;
using PelvaLia.Helpers;
using PelvaLia.Models;
using PelvaLia.ParamModels;
using PelvaLia.Services;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

#endregion

namespace PelvaLia.ViewModels
{
    public class EbayMsgDetailViewModel : BaseViewModel
    {
        /// <summary>
        /// Holds a key-only placeholder from the constructor until a load or a navigation step
        /// replaces it with the full record.
        /// </summary>
        private EbayMsgCustomEntity ebayMsgCustomEntity;


        /// <summary>
        /// Every assignment raises a change notice, even one that sets the same instance again,
        /// which EbayMsgEbayFlag relies on.
        /// </summary>
        public EbayMsgCustomEntity EbayMsgCustomEntity
        {
            get { return ebayMsgCustomEntity; }

            set
            {
                ebayMsgCustomEntity = value;
                RaisePropertyChanged(() => EbayMsgCustomEntity);
            }
        }

        private bool hasError;


        /// <summary>
        /// Cleared when each load starts, and set when the record is missing from SQLite or the
        /// load throws.
        /// </summary>
        public bool HasError
        {
            get { return hasError; }

            set
            {
                hasError = value;
                RaisePropertyChanged(() => HasError);
            }
        }

        private string pageTitle;

        /// <summary>
        /// Has the form "position/total", for example "3/20".
        /// </summary>
        public string PageTitle
        {
            get { return pageTitle; }

            set
            {
                pageTitle = value;
                RaisePropertyChanged(() => PageTitle);
            }
        }

        /// <summary>
        /// Total number of matches for the search; each successful navigation step refreshes it
        /// from RecordCount, so the bounds follow changes in the store.
        /// </summary>
        private int currentRecordCount;
        /// <summary>
        /// 1-based position within the search result, starting from the Index of the entry that was
        /// passed in.
        /// </summary>
        private int currentIndex;
        /// <summary>
        /// Navigation overwrites Pager.CurrentPage and Pager.PageSize on this object before every
        /// query.
        /// </summary>
        private EbayMsgCustomSearchParam currentSearchEbayMsgListParam;

        /// <summary>
        /// Only the key is copied into a new entity, and Initialize fills in the rest; an entry
        /// with Index 3 and recordCount 20 gives the title "3/20".
        /// </summary>
        public EbayMsgDetailViewModel(EbayMsgCustomSimpleEntity ebayMsgCustomEntity, EbayMsgCustomSearchParam searchEbayMsgListParam, int recordCount)
        {
            currentRecordCount = recordCount;
            currentIndex = ebayMsgCustomEntity.Index;
            currentSearchEbayMsgListParam = searchEbayMsgListParam;

            PageTitle = ebayMsgCustomEntity.Index.ToString() + "/" + recordCount.ToString();
            EbayMsgCustomEntity = new EbayMsgCustomEntity() { EbayMsgKey = ebayMsgCustomEntity.EbayMsgKey };
        }

        /// <summary>
        /// Declared async void, so a caller cannot await the load or see its exceptions;
        /// GetClientMessagesAsync catches and logs its own.
        /// </summary>
        public async void Initialize()
        {
            await GetClientMessagesAsync();
        }

        /// <summary>
        /// Loads the record by key, then its body and then its folder name, and only after that
        /// assigns the finished entity so that bindings see a complete record.
        /// </summary>
        public async Task GetClientMessagesAsync()
        {
            try
            {
                Stopwatch watch = new Stopwatch();
                watch.Start();

                IsBusy = true;
                HasError = false;
                LoadStatus = LoadMoreStatus.StausLoading;

                // Depends on the EbayMsgKey that the constructor placed in the placeholder entity.
                var ebayMsg = await ServiceBase<EbayMsgCustomEntity>.GetFromSqliteAsync(EbayMsgCustomEntity.EbayMsgKey);

                // A missing record flags the error, resets LoadStatus, shows a prompt and returns;
                // the finally block still clears IsBusy.
                if (ebayMsg == null)
                {
                    HasError = true;
                    LoadStatus = LoadMoreStatus.StausDefault;
                    PromptHelper.PromptFailure(LocalResources["Failure"], "");
                    return;
                }

                ebayMsg.Body = await EbayMsgService.GetEbayMsgBodyFromSqliteAsync(EbayMsgCustomEntity.EbayMsgKey);

                // When no folder has the record's folder key, EbayFolderName keeps whatever value
                // it had when loaded.
                var ebayMsgPAFolderCustomEntity = await ServiceBase<EbayMsgPAFolderCustomEntity>.TableQueryFromSqliteAsync().Where(q => q.EbayMsgPAFolderKey == ebayMsg.EbayMsgPAFolderKey).FirstOrDefaultAsync();

                if (ebayMsgPAFolderCustomEntity != null)
                {
                    ebayMsg.EbayFolderName = ebayMsgPAFolderCustomEntity.FolderName;
                }

                EbayMsgCustomEntity = ebayMsg;

                LoadStatus = LoadMoreStatus.StausDefault;

                // Has to run after the assignment above, because ReadEbayMsg reads EbayMsgRead and
                // the keys from the EbayMsgCustomEntity property.
                ReadEbayMsg();

                watch.Stop();
                LoggerHelper.Current.Debug("EbayMsgDetailViewModel GetClientMessagesAsync === ElapsedMilliseconds :" + watch.ElapsedMilliseconds.ToString());
            }
            catch (Exception ex)
            {
                HasError = true;
                LoggerHelper.Current.Error(ex.ToString());
            }
            finally
            {
                IsBusy = false;
            }
        }

        /// <summary>
        /// Writes the current entity to SQLite only, with no remote call.
        /// </summary>
        public async void UpdateEbayMsg()
        {
            await ServiceBase<EbayMsgCustomEntity>.UpdateToSqliteAsync(EbayMsgCustomEntity);
        }

        /// <summary>
        /// Deletes on the server first; only on success does it stamp DeletionDate, save the record
        /// locally and send "EbayMsgListDeleteConfirm" so lists can drop it. On failure nothing
        /// changes locally.
        /// </summary>
        public async void DeleteEbayMsg()
        {
            var resultData = await EbayMsgService.DeleteEbayMsgAsync(new EbayMsgDeleteParam()
            {
                EbayMsgDeleteInfo = new List<EbayMsgDeleteInfo>() {
                                                              new EbayMsgDeleteInfo() {
                                                                  EbayMsgKey = EbayMsgCustomEntity.EbayMsgKey,
                                                                  EbayMsgID = EbayMsgCustomEntity.EbayMsgID,
                                                                  EbayUserKey = EbayMsgCustomEntity.EbayUserKey
                                                              }
                                                          }
            });

            if (resultData.IsSuccess)
            {
                EbayMsgCustomEntity.DeletionDate = DateTime.UtcNow;

                await ServiceBase<EbayMsgCustomEntity>.UpdateToSqliteAsync(EbayMsgCustomEntity);

                MessagingService.Current.SendMessage<object>("EbayMsgListDeleteConfirm", EbayMsgCustomEntity);

                PromptHelper.PromptSuccess(LocalResources["Delete"] + LocalResources["Success"], "");
            }
            else
            {
                PromptHelper.PromptFailure(LocalResources["Delete"] + LocalResources["Failure"], "");
            }
        }

        /// <summary>
        /// Sets or clears the remote flag, and on success mirrors it into the entity and SQLite and
        /// sends "EbayMsgListUpdateConfirm".
        /// </summary>
        public async void EbayMsgEbayFlag(bool flagged)
        {
            var resultData = await EbayMsgService.EbayFlaggedEbayMsgAsync(new EbayMsgEbayFlaggedParam()
            {
                EbayMsgEbayFlaggedInfo = new List<EbayMsgEbayFlaggedInfo>() {
                                                              new EbayMsgEbayFlaggedInfo() {
                                                                  EbayMsgKey = EbayMsgCustomEntity.EbayMsgKey,
                                                                  EbayMsgID = EbayMsgCustomEntity.EbayMsgID,
                                                                  EbayUserKey = EbayMsgCustomEntity.EbayUserKey
                                                              }
                                                          },
                Flagged = flagged
            });

            if (resultData.IsSuccess)
            {
                EbayMsgCustomEntity.EbayFlagged = flagged;
                // Assigning the same instance again raises PropertyChanged, so views bound through
                // this property read EbayFlagged again.
                EbayMsgCustomEntity = EbayMsgCustomEntity;

                await ServiceBase<EbayMsgCustomEntity>.UpdateToSqliteAsync(EbayMsgCustomEntity);

                MessagingService.Current.SendMessage<object>("EbayMsgListUpdateConfirm", EbayMsgCustomEntity);

                PromptHelper.PromptSuccess(LocalResources["Success"], "");
            }
            else
            {
                PromptHelper.PromptFailure(LocalResources["Failure"], "");
            }
        }

        /// <summary>
        /// Skips messages that are already read, so stepping back onto one makes no extra service
        /// call. A failed call changes nothing and shows no prompt.
        /// </summary>
        public async Task ReadEbayMsg()
        {
            if (!EbayMsgCustomEntity.EbayMsgRead)
            {
                var resultData = await EbayMsgService.ReadEbayMsgAsync(new EbayMsgReadParam()
                {
                    EbayMsgMarkInfo = new List<EbayMsgMarkInfo>() {
                                                              new EbayMsgMarkInfo() {
                                                                  EbayMsgKey = EbayMsgCustomEntity.EbayMsgKey,
                                                                  EbayMsgID = EbayMsgCustomEntity.EbayMsgID,
                                                                  EbayUserKey = EbayMsgCustomEntity.EbayUserKey
                                                              }
                                                          },
                    EbayMsgRead = true
                });

                if (resultData.IsSuccess)
                {
                    EbayMsgCustomEntity.EbayMsgRead = true;

                    // The list is notified before the SQLite write finishes.
                    MessagingService.Current.SendMessage<object>("EbayMsgListUpdateConfirm", EbayMsgCustomEntity);

                    await ServiceBase<EbayMsgCustomEntity>.UpdateToSqliteAsync(EbayMsgCustomEntity);
                }
            }
        }

        /// <summary>
        /// Stops at position 1. Otherwise it moves one place back and fetches that single record:
        /// at 5/20 it requests page 4 with page size 1, which is record 4. A null or empty result
        /// restores the index and shows a warning.
        /// </summary>
        public async Task PreviousOneAsync()
        {
            if (currentIndex <= 1)
            {
                PromptHelper.PromptWarn(LocalResources["ThatISTheFirstEbayMsg"], "");
            }
            else
            {
                currentIndex = currentIndex - 1;

                currentSearchEbayMsgListParam.Pager.CurrentPage = currentIndex;
                currentSearchEbayMsgListParam.Pager.PageSize = 1;

                var pagedList = await EbayMsgService.SearchEbayMsgFromSqliteAsync(currentSearchEbayMsgListParam);
                if (pagedList == null)
                {
                    currentIndex = currentIndex + 1;
                    PromptHelper.PromptWarn(LocalResources["LastEbayMsgNotFound"], "");
                    return;
                }
                if (pagedList.ListData.IsNoData())
                {
                    currentIndex = currentIndex + 1;
                    PromptHelper.PromptWarn(LocalResources["LastEbayMsgNotFound"], "");
                    return;
                }

                // Takes the latest total, so the title and NextOneAsync's bound reflect any
                // records added or removed since the list loaded.
                currentRecordCount = pagedList.RecordCount;

                var ebayMsgCustomEntity = pagedList.ListData[0];

                ebayMsgCustomEntity.Body = await EbayMsgService.GetEbayMsgBodyFromSqliteAsync(ebayMsgCustomEntity.EbayMsgKey);


                EbayMsgCustomEntity = ebayMsgCustomEntity;

                PageTitle = currentIndex.ToString() + "/" + currentRecordCount.ToString();

                await ReadEbayMsg();
            }
        }

        /// <summary>
        /// Mirrors PreviousOneAsync, with currentRecordCount as the upper bound; at 20/20 it only
        /// warns.
        /// </summary>
        public async Task NextOneAsync()
        {
            if (currentIndex >= currentRecordCount)
            {
                PromptHelper.PromptWarn(LocalResources["ThatISTheLastEbayMsg"], "");
            }
            else
            {
                currentIndex = currentIndex + 1;

                currentSearchEbayMsgListParam.Pager.CurrentPage = currentIndex;
                currentSearchEbayMsgListParam.Pager.PageSize = 1;

                var pagedList = await EbayMsgService.SearchEbayMsgFromSqliteAsync(currentSearchEbayMsgListParam);
                if (pagedList == null)
                {
                    // Undoes the increment so that the position still matches the record on
                    // screen.
                    currentIndex = currentIndex - 1;
                    PromptHelper.PromptWarn(LocalResources["NextEbayMsgNotFound"], "");
                    return;
                }
                if (pagedList.ListData.IsNoData())
                {
                    currentIndex = currentIndex - 1;
                    PromptHelper.PromptWarn(LocalResources["NextEbayMsgNotFound"], "");
                    return;
                }

                currentRecordCount = pagedList.RecordCount;

                var ebayMsgCustomEntity = pagedList.ListData[0];

                ebayMsgCustomEntity.Body = await EbayMsgService.GetEbayMsgBodyFromSqliteAsync(ebayMsgCustomEntity.EbayMsgKey);

                EbayMsgCustomEntity = ebayMsgCustomEntity;

                PageTitle = currentIndex.ToString() + "/" + currentRecordCount.ToString();

                await ReadEbayMsg();
            }
        }

        /// <summary>
        /// Both command properties build a new Command each time they are read.
        /// </summary>
        public ICommand PreviousOneCommand => new Command(async () => { await PreviousOneAsync(); });

        public ICommand NextOneCommand => new Command(async () => { await NextOneAsync(); });

    }
}
