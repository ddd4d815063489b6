/*
 * Builds the list of folders for moving one message. A made-up Inbox entry with the key Guid.Empty
 * comes first, and the folder that holds the current message is marked Selected. InitializeAsync
 * reads a stored next-refresh time, keyed by type name plus the selected user key. Once UtcNow
 * reaches that time it loads from the remote API and saves the result to SQLite; before then it
 * reads from SQLite. A successful refresh stores a new time one day ahead. MoveEbayMsg moves the
 * message remotely, then updates the local record and sends "EbayMsgMoveFolder".
 */
#region

using FormsToolkit;
using PelvaLia.Helpers;
using PelvaLia.Models;
using PelvaLia.ParamModels;
using PelvaLia.Services;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

#endregion

namespace PelvaLia.ViewModels
{
    public class EbayMsgFolderViewModel : BaseViewModel
    {
        public ObservableCollection<EbayMsgPAFolderCustomEntity> EbayMsgFolderCustomEntityCollection
        {
            get { return ebayMsgFolderCustomEntityCollection; }

            set
            {
                ebayMsgFolderCustomEntityCollection = value;
                RaisePropertyChanged(() => EbayMsgFolderCustomEntityCollection);
            }
        }

        /// <summary>
        /// The message being moved; when it is null, as with the parameterless constructor, no
        /// entry is marked Selected.
        /// </summary>
        EbayMsgCustomEntity currentEbayMsg;


        /// <summary>
        /// Kept as a single instance; loads clear it and refill it rather than replacing it.
        /// </summary>
        ObservableCollection<EbayMsgPAFolderCustomEntity> ebayMsgFolderCustomEntityCollection = new ObservableCollection<EbayMsgPAFolderCustomEntity>();

        public EbayMsgFolderViewModel()
        {
        }

        public EbayMsgFolderViewModel(EbayMsgCustomEntity ebayMsg)
        {
            currentEbayMsg = ebayMsg;
        }

        public override async void InitializeAsync()
        {
            base.InitializeAsync();

            // The cache key is this type's name followed by the selected user's key, so each user
            // has a separate refresh time.
            var retrieveEbayMsgPAFolderCacheTime = await CacheHelper.GetAsync<DateTime>(GetType().Name + AppPreferences.CurrentSelectedEbayUser.EbayUserKey.ToString(), true);
            if (DateTime.UtcNow >= retrieveEbayMsgPAFolderCacheTime)
            {
                await RefreshDataFromAPIAsync();
            }
            else
            {
                await GetDataFromSqliteAsync();
            }
        }

        public async Task GetDataFromSqliteAsync()
        {
            try
            {
                // Only folders for the current AdminUserKey, with the highest DisplayOrder first.
                var ebayMsgPAFolderList = await ServiceBase<EbayMsgPAFolderCustomEntity>.TableQueryFromSqliteAsync().Where(q => q.AdminUserKey == UserInfoPreferences.AdminUserKey).OrderByDescending(a => a.DisplayOrder).ToListAsync();

                // An empty local table leaves the collection as it was, without an Inbox entry.
                if (ebayMsgPAFolderList.Count > 0)
                {
                    EbayMsgFolderCustomEntityCollection.Clear();

                    EbayMsgPAFolderCustomEntity inboxFolder = new EbayMsgPAFolderCustomEntity();

                    inboxFolder.FolderName = LocalResources["Inbox"];
                    // The key Guid.Empty stands for Inbox: a message whose EbayMsgPAFolderKey is
                    // Guid.Empty is shown as being in Inbox.
                    inboxFolder.EbayMsgPAFolderKey = Guid.Empty;

                    if (currentEbayMsg != null)
                        inboxFolder.Selected = currentEbayMsg.EbayMsgPAFolderKey == Guid.Empty ? true : false;

                    EbayMsgFolderCustomEntityCollection.Add(inboxFolder);

                    foreach (var ebayMsgPAFolder in ebayMsgPAFolderList)
                    {
                        // Skipped for Inbox messages, so no real folder is marked alongside the
                        // Inbox entry.
                        if ((currentEbayMsg != null) && (currentEbayMsg.EbayMsgPAFolderKey != Guid.Empty))
                        {
                            if (ebayMsgPAFolder.EbayMsgPAFolderKey == currentEbayMsg.EbayMsgPAFolderKey)
                            {
                                ebayMsgPAFolder.Selected = true;
                            }
                        }

                        EbayMsgFolderCustomEntityCollection.Add(ebayMsgPAFolder);
                    }
                }
            }
            catch (System.Exception ex)
            {
                LoggerHelper.Current.Error(ex.ToString());
            }
        }

        public async Task RefreshDataFromAPIAsync()
        {
            bool refreshed = false;
            try
            {
                IsBusy = true;

                var folderSearchParam = new FolderSearchParam();

                // When the selected user key is Guid.Empty, the search covers every key in
                // UserInfoPreferences.EbayUserKeyList.
                if (AppPreferences.CurrentSelectedEbayUser.EbayUserKey != Guid.Empty)
                {
                    folderSearchParam.EbayUserKeys = new List<Guid>
                    {
                        AppPreferences.CurrentSelectedEbayUser.EbayUserKey
                    };
                }
                else
                {
                    folderSearchParam.EbayUserKeys = UserInfoPreferences.EbayUserKeyList;
                }

                var result = await EbayMsgFolderService.SearchEbayMsgPAFolderCustomAsync(folderSearchParam);
                // A failed call leaves refreshed false, so no new cache time is stored and the
                // next InitializeAsync calls the API again.
                if (!result.IsSuccess)
                {
                    LoggerHelper.Current.Error(result.Message);
                    LoadStatus = LoadMoreStatus.StausError;
                }
                else if (result.Data.IsNoData())
                {
                    // An empty result still counts as refreshed, but the collection keeps its
                    // previous contents.
                    this.CanLoadMore = false;
                    LoadStatus = LoadMoreStatus.StausNodata;
                    refreshed = true;
                }
                else
                {
                    AppPreferences.UserHasFolder = true;

                    EbayMsgFolderCustomEntityCollection.Clear();

                    EbayMsgPAFolderCustomEntity inboxFolder = new EbayMsgPAFolderCustomEntity();

                    inboxFolder.FolderName = LocalResources["Inbox"];
                    inboxFolder.EbayMsgPAFolderKey = Guid.Empty;

                    if (currentEbayMsg != null)
                        inboxFolder.Selected = currentEbayMsg.EbayMsgPAFolderKey == Guid.Empty ? true : false;

                    EbayMsgFolderCustomEntityCollection.Add(inboxFolder);

                    foreach (var ebayMsgPAFolder in result.Data)
                    {
                        if ((currentEbayMsg != null) && (currentEbayMsg.EbayMsgPAFolderKey != Guid.Empty))
                        {
                            if (ebayMsgPAFolder.EbayMsgPAFolderKey == currentEbayMsg.EbayMsgPAFolderKey)
                            {
                                ebayMsgPAFolder.Selected = true;
                            }
                        }

                        EbayMsgFolderCustomEntityCollection.Add(ebayMsgPAFolder);
                    }

                    // Saves the fetched folders for later loads from SQLite; the Inbox entry is
                    // not part of result.Data, so it is never stored.
                    await ServiceBase<EbayMsgPAFolderCustomEntity>.BatchInsertOrReplaceToSqliteAsync(result.Data);

                    LoadStatus = LoadMoreStatus.StausDefault;
                    this.CanLoadMore = true;
                    refreshed = true;
                }
            }
            catch (Exception ex)
            {
                LoggerHelper.Current.Error(ex.ToString());
                LoadStatus = LoadMoreStatus.StausFail;
            }
            finally
            {
                // The next refresh becomes due 24 * 60 = 1440 minutes from now.
                if (refreshed)
                    await CacheHelper.SetAsync(GetType().Name + AppPreferences.CurrentSelectedEbayUser.EbayUserKey.ToString(), DateTime.Now.AddMinutes(24 * 60), DateTime.Now.AddMinutes(24 * 60), true);

                // Keeps IsBusy true for a further 500 ms after the work ends.
                await Task.Delay(500);
                IsBusy = false;
            }
        }

        public ICommand RefreshCommand => new Command(async () => { await RefreshDataFromAPIAsync(); });

        /// <summary>
        /// Moves the message on the server first; only on success does it broadcast the chosen
        /// folder, store the new folder key and save the message to SQLite.
        /// </summary>
        public async Task MoveEbayMsg(EbayMsgPAFolderCustomEntity newSelectedEbayFolder)
        {
            var resultData = await EbayMsgService.MoveEbayMsgAsync(new EbayMsgMoveParam() { EbayMsgKeys = new List<Guid>() { currentEbayMsg.EbayMsgKey }, FolderKey = newSelectedEbayFolder.EbayMsgPAFolderKey });

            if (resultData.IsSuccess)
            {
                MessagingService.Current.SendMessage("EbayMsgMoveFolder", newSelectedEbayFolder);

                currentEbayMsg.EbayMsgPAFolderKey = newSelectedEbayFolder.EbayMsgPAFolderKey;

                await ServiceBase<EbayMsgCustomEntity>.UpdateToSqliteAsync(currentEbayMsg);

                PromptHelper.PromptSuccess(LocalResources["EbayMsgMove"] + LocalResources["Success"], "");
            }
            else
            {
                PromptHelper.PromptFailure(LocalResources["EbayMsgMove"] + LocalResources["Failure"], "");
            }
        }
    }
}
