/*
 * Shows a paged list of eBay messages filtered by one menu entry. On start it may first pull
 * changed messages from a remote service, page by page, into a local SQLite store. It then shows
 * the first page from SQLite and adds further pages on demand. One cache entry, keyed by the
 * class's namespace plus name, holds the time after which the next remote sync is due; a second
 * holds the newest local update date, where the next sync starts. GetDataFromSqliteAsync resets
 * paging and has to run before LoadMoreDataFromSqliteAsync, because both share currentPage,
 * RecordCount and the collection.
 */
using PelvaLia.Helpers;
using PelvaLia.Models;
using PelvaLia.ParamModels;
using PelvaLia.Services;
using PelvaLia.Views.Shared;
using Rg.Plugins.Popup.Services;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace PelvaLia.ViewModels
{
    public class EbayMsgListViewModel : BaseViewModel
    {
        /// <summary>
        /// Menu entry chosen for this list, set once in the constructor; its folder key, tag key,
        /// catalog and color set the filter of every local query.
        /// </summary>
        private EbayMsgMenuEntity currentEbayMsgMenuEntity;
        public EbayMsgListViewModel(EbayMsgMenuEntity ebayMsgMenuEntity)
        {
            this.currentEbayMsgMenuEntity = ebayMsgMenuEntity;
        }
        /// <summary>
        /// Reads the throttle time first. As async void, callers cannot await it, so the list may
        /// still be loading when the page appears.
        /// </summary>
        public override async void InitializeAsync()
        {
            var lastSyncTime = await CacheHelper.GetAsync<DateTime>($"{this.GetType().Namespace + this.GetType().Name}", true);

            IsBusy = true;
            // The stored value is five minutes after the last sync ends, so within that window
            // only local data is reloaded. Example: a sync ending at 10:00 stores 10:05, and
            // opening the list at 10:03 skips the remote call.
            if (DateTime.Now >= lastSyncTime)
            {
                await SyncEbayMsgsToSqliteAsync();
                await GetDataFromSqliteAsync();
            }
            else
            {
                ToastHelper.Current.DebugSendToast(".", false);
                await GetDataFromSqliteAsync();
            }
            // GetDataFromSqliteAsync already clears IsBusy in its finally block, so this repeats
            // that state.
            IsBusy = false;

        }

        /// <summary>
        /// Used by LoadMoreItemsCommand; it starts the load without waiting for it, since
        /// LoadMoreDataFromSqliteAsync is async void.
        /// </summary>
        public void LoadMoreDataAsync()
        {
            LoadMoreDataFromSqliteAsync();
        }
        /// <summary>
        /// Can-execute check for loading more: true while fewer items are shown than the total from
        /// the last query. With nothing loaded, both are zero and it is false.
        /// </summary>
        private bool CanLoadMoreItems()
        {
            return EbayMsgCustomCollection.Count < RecordCount;
        }

        /// <summary>
        /// Items bound to the list; each item's Index is its 1-based display number.
        /// </summary>
        private ObservableCollection<EbayMsgCustomSimpleEntity> ebayMsgCustomCollection = new ObservableCollection<EbayMsgCustomSimpleEntity>();
        public ObservableCollection<EbayMsgCustomSimpleEntity> EbayMsgCustomCollection
        {
            get { return ebayMsgCustomCollection; }
            set
            {
                ebayMsgCustomCollection = value;
                // Replacing the collection raises the change; DeleteEbayMsg assigns it to itself
                // only to raise this notification.
                RaisePropertyChanged(() => EbayMsgCustomCollection);
            }
        }


        private string searchText = string.Empty;
        public string SearchText
        {
            get { return searchText; }
            set
            {
                searchText = value;
                RaisePropertyChanged(() => SearchText);
            }
        }


        /// <summary>
        /// Total number of matching rows reported by the last local query. It is a plain field, so
        /// changing it raises no notification.
        /// </summary>
        public int RecordCount;

        public EbayMsgCustomSearchParam CurrentSearchParam { get; set; }

        /// <summary>
        /// Next page to fetch from SQLite. It is reset to 1 by a fresh load and is 2 after the
        /// first page arrives.
        /// </summary>
        int currentPage = 1;
        /// <summary>
        /// Rows per local page; the sync method uses its own local page size of 100.
        /// </summary>
        int pageSize = 10;
        public async Task GetDataFromSqliteAsync()
        {
            try
            {
                var sw = new Stopwatch();
                sw.Start();
                // Turned off during the query so the list cannot ask for more pages at the same
                // time; the finally block turns it back on after success, no data or an error.
                CanLoadMore = false;
                currentPage = 1;
                var param = new EbayMsgCustomSearchParam();
                param.Keyword = this.SearchText;
                param.EbayMsgPAFolderKey = this.currentEbayMsgMenuEntity.EbayMsgPAFolderKey;
                param.EbayMsgTagKey = this.currentEbayMsgMenuEntity.EbayMsgTagKey;
                param.Pager.PageSize = pageSize;
                param.Pager.CurrentPage = currentPage;
                // A non-empty key limits results to the selected eBay user; otherwise this method
                // sets no user filter.
                if (AppPreferences.CurrentSelectedEbayUser.EbayUserKey != Guid.Empty)
                {
                    param.EbayUserKeyList = new List<Guid>() { AppPreferences.CurrentSelectedEbayUser.EbayUserKey };
                }
                // The catalog picks one filter. Color sends the color's numeric value as Flag,
                // EbayFlagged sets that flag, Unread sends catalog and category 0, and any other
                // catalog sends its own enum value as CatalogID.
                if (this.currentEbayMsgMenuEntity.CataLog == EbayMsgCataLog.Color)
                {
                    param.Flag = (int)this.currentEbayMsgMenuEntity.Color;
                }
                else if (this.currentEbayMsgMenuEntity.CataLog == EbayMsgCataLog.EbayFlagged)
                {
                    param.EbayFlagged = true;
                }
                else if (this.currentEbayMsgMenuEntity.CataLog == EbayMsgCataLog.Unread)
                {
                    param.CatalogID = 0;
                    param.CategoryID = 0;
                }
                else
                {
                    param.CatalogID = (int)this.currentEbayMsgMenuEntity.CataLog;
                }
                this.CurrentSearchParam = param;
                var result = await EbayMsgService.SearchEbayMsgCustomSimpleFromSqliteAsync(param);
                // Cleared only after the query returns, so old items stay visible until results
                // arrive.
                this.EbayMsgCustomCollection.Clear();
                if (result.ListData.IsNoData())
                {
                    // Returning here skips the paging updates, so currentPage stays at 1 and
                    // RecordCount keeps its earlier value.
                    this.LoadStatus = LoadMoreStatus.StausNodata;
                    return;
                }
                for (int i = 0; i < result.ListData.Count; i++)
                {
                    var item = result.ListData[i];
                    // Numbers the first page from 1, for example 1 to 10 for a full page.
                    item.Index = i + 1;
                    this.EbayMsgCustomCollection.Add(item);
                }
                this.RecordCount = result.RecordCount;
                currentPage++;


                // Example: 7 matching rows with a page size of 10 gives 7 >= 7, so the end status
                // is set at once.
                if (this.EbayMsgCustomCollection.Count >= this.RecordCount)
                {
                    this.LoadStatus = LoadMoreStatus.StausEnd;
                }
                else
                {
                    this.LoadStatus = LoadMoreStatus.StausDefault;
                }
                sw.Stop();
                LoggerHelper.Current.Debug("EbayMsgListViewModel GetDataFromSqliteAsync ElapsedMilliseconds :" + sw.ElapsedMilliseconds.ToString());
            }
            catch (Exception ex)
            {
                this.LoadStatus = LoadMoreStatus.StausError;
                LoggerHelper.Current.Error($"{ex.ToString()}");
            }
            finally
            {
                IsBusy = false;
                this.CanLoadMore = true;
            }
        }

        /// <summary>
        /// Appends the next page to the collection and keeps RecordCount and LoadStatus up to date;
        /// exceptions are caught and logged here.
        /// </summary>
        public async void LoadMoreDataFromSqliteAsync()
        {
            try
            {
                IsBusy = true;
                CanLoadMore = false;
                var param = new EbayMsgCustomSearchParam();
                param.Keyword = this.SearchText;
                param.EbayMsgPAFolderKey = this.currentEbayMsgMenuEntity.EbayMsgPAFolderKey;
                param.EbayMsgTagKey = this.currentEbayMsgMenuEntity.EbayMsgTagKey;
                param.Pager.PageSize = pageSize;
                // Uses the page number advanced by the earlier loads, so after the first page and
                // one extra load this asks for page 3.
                param.Pager.CurrentPage = currentPage;
                if (AppPreferences.CurrentSelectedEbayUser.EbayUserKey != Guid.Empty)
                {
                    param.EbayUserKeyList = new List<Guid>() { AppPreferences.CurrentSelectedEbayUser.EbayUserKey };
                }
                if (this.currentEbayMsgMenuEntity.CataLog == EbayMsgCataLog.Color)
                {
                    param.Flag = (int)this.currentEbayMsgMenuEntity.Color;
                }
                else if (this.currentEbayMsgMenuEntity.CataLog == EbayMsgCataLog.EbayFlagged)
                {
                    param.EbayFlagged = true;
                }
                else if (this.currentEbayMsgMenuEntity.CataLog == EbayMsgCataLog.Unread)
                {
                    param.CatalogID = 0;
                    param.CategoryID = 0;
                }
                else
                {
                    param.CatalogID = (int)this.currentEbayMsgMenuEntity.CataLog;
                }
                this.CurrentSearchParam = param;
                var result = await EbayMsgService.SearchEbayMsgCustomSimpleFromSqliteAsync(param);

                // An empty page means no more rows. Setting RecordCount to the shown count makes
                // CanLoadMoreItems return false.
                if (result.ListData.IsNoData())
                {
                    this.RecordCount = this.EbayMsgCustomCollection.Count;
                    this.LoadStatus = LoadMoreStatus.StausEnd;
                    return;

                }
                for (int i = 0; i < result.ListData.Count; i++)
                {
                    var item = result.ListData[i];
                    // Numbering continues from the current count: with 10 items shown, the next
                    // rows get 11, 12 and so on.
                    item.Index = this.EbayMsgCustomCollection.Count + 1;
                    this.EbayMsgCustomCollection.Add(item);
                }
                // Refreshed on each page, so the total follows rows added to or removed from
                // SQLite since the first page.
                this.RecordCount = result.RecordCount;


                if (this.EbayMsgCustomCollection.Count >= this.RecordCount)
                {
                    this.LoadStatus = LoadMoreStatus.StausEnd;
                }
                else
                {
                    this.LoadStatus = LoadMoreStatus.StausDefault;
                }

                // Advanced only after a non-empty page, so after an error the next load asks for
                // the same page again.
                currentPage++;

            }
            catch (Exception ex)
            {
                this.LoadStatus = LoadMoreStatus.StausError;
                LoggerHelper.Current.Error($"{ex.ToString()}");
            }
            finally
            {
                IsBusy = false;
                this.CanLoadMore = true;
            }
        }

        /// <summary>
        /// Static lock shared by every instance of this view model; only SyncToEbayMsgList takes
        /// it.
        /// </summary>
        private static readonly object LockObj = new object();
        /// <summary>
        /// Fetches remote pages of messages changed since the last sync and writes each page to
        /// SQLite. After page 1 the page count comes from the reported total. The loop stops past
        /// the last page, or on a failed result, an empty page or an exception.
        /// </summary>
        public async Task SyncEbayMsgsToSqliteAsync()
        {
            try
            {
                var exception = false;
                int currentPageIndex = 1;
                int pageSize = 100;


                var lastSyncTime = await CacheHelper.GetAsync<DateTime>("EbayMsgLastSyncTimeCacheKey", true);
                // With no stored time, at or before DefaultDateTime, the sync starts from 30 days
                // ago in UTC.
                if (lastSyncTime <= DateTimeHelper.DefaultDateTime)
                {
                    lastSyncTime = DateTime.UtcNow.AddDays(-30);
                }

                var param = new EbayMsgSyncSearchParam();
                param.EbayUserKeys = UserInfoPreferences.EbayUserKeyList;
                param.LastSyncTime = lastSyncTime;
                param.SortName = nameof(EbayMsgEntity.UpdateDate);
                LoggerHelper.Current.Debug($"Start SyncEbayMsgsToSqliteAsync");
                Stopwatch sw = new Stopwatch();
                sw.Start();
                // Only the loop condition reads this, and it is reached only after a page has
                // succeeded and set it.
                int pageCount;
                do
                {
                    param.Pager.PageSize = pageSize;
                    param.Pager.CurrentPage = currentPageIndex;
                    try
                    {
                        var result = await EbayMsgService.SearchEbayMsgSyncAsync(param);
                        if (!result.IsSuccess)
                        {
                            break;
                        }
                        if (result.Data.ListData.IsNoData())
                        {
                            break;
                        }
                        // Example: 250 records at 100 per page gives 3 pages, so the loop fetches
                        // pages 1 to 3.
                        pageCount = CalculatePagerCount(result.Data.RecordCount, pageSize);
                        // The loading prompt is opened for each page when there are at least 10
                        // records, and closed once in the finally block.
                        if (result.Data.RecordCount >= 10)
                        {
                            PromptHelper.OpenLoadingPromptPage(LocalResources["SynchronizingData"]);
                        }

                        await EbayMsgService.BatchUpdateToSqliteAsync(result.Data.ListData);
                        LoggerHelper.Current.Debug($"SyncEbayMsgsToSqliteAsync，pageCount：{pageCount.ToString()},currentPageIndex：{currentPageIndex.ToString()}");
                        currentPageIndex++;
                    }
                    catch (Exception ex)
                    {
                        LoggerHelper.Current.Error($"{ex.ToString()}");
                        // The flag keeps the last sync time from being saved, so the next sync
                        // starts again from the earlier stored time.
                        exception = true;
                        break;
                    }
                } while (currentPageIndex <= pageCount);


                // Stopping on a failed result or an empty page is not an exception, so the sync
                // time is still saved then.
                if (!exception)
                {
                    var lastUpdateDate = await EbayMsgService.GetLastUpdateDateFromSqliteAsync();
                    // Saves the newest UpdateDate now in SQLite for 30 days (60 * 24 * 30
                    // minutes); the next sync asks for changes since then.
                    await CacheHelper.SetAsync("EbayMsgLastSyncTimeCacheKey", lastUpdateDate, DateTime.Now.AddMinutes(60 * 24 * 30), true);
                }
                // Sets the throttle that InitializeAsync compares against: the time five minutes
                // from now, also kept for five minutes. It is written even when a page failed.
                await CacheHelper.SetAsync($"{this.GetType().Namespace + this.GetType().Name}", DateTime.Now.AddMinutes(5), DateTime.Now.AddMinutes(5), true);

                sw.Stop();
                LoggerHelper.Current.Debug($"End SyncEbayMsgsToSqliteAsync ElapsedMilliseconds :" + sw.ElapsedMilliseconds.ToString());
            }
            catch (Exception ex)
            {
                LoggerHelper.Current.Error($"{ex.ToString()}");
            }
            finally
            {
                // Runs whether or not the prompt was opened.
                PromptHelper.CloseLoadingPromptPage();
            }
        }


        /// <summary>
        /// Rounds up the number of pages, but returns 1 for zero records. Examples: 200 records at
        /// 100 give 2 pages, 201 give 3, and 0 give 1.
        /// </summary>
        private int CalculatePagerCount(int recordCount, int pageSize)
        {
            var pageCount = 0;
            var noData = recordCount == 0;
            if (noData)
            {
                return 1;
            }
            if (recordCount % pageSize == 0)
            {
                pageCount = recordCount / pageSize;
            }
            else
            {
                pageCount = recordCount / pageSize + 1;
            }
            return pageCount;
        }

        /// <summary>
        /// Deletes the message on the remote service, then stamps the local row and takes the item
        /// off the list. A null item or a missing local row shows a failure without any remote
        /// call.
        /// </summary>
        public async void DeleteEbayMsg(EbayMsgCustomSimpleEntity ebayMsgCustomSimpleEntity)
        {
            if (ebayMsgCustomSimpleEntity == null)
            {
                PromptHelper.PromptFailure($"{LocalResources["Delete"] + LocalResources["Failure"]}");
                return;
            }
            try
            {
                // Reloads the full row from SQLite to get the message ID and user key the delete
                // request needs.
                var ebayMsgEntity = await EbayMsgService.GetFromSqliteAsync(ebayMsgCustomSimpleEntity.EbayMsgKey);
                if (ebayMsgEntity == null)
                {
                    PromptHelper.PromptFailure($"{LocalResources["Delete"] + LocalResources["Failure"]}");
                    return;
                }

                var param = new EbayMsgDeleteParam();
                param.EbayMsgDeleteInfo = new List<EbayMsgDeleteInfo>();
                param.EbayMsgDeleteInfo.Add(new EbayMsgDeleteInfo
                {
                    EbayMsgKey = ebayMsgEntity.EbayMsgKey,
                    EbayMsgID = ebayMsgEntity.EbayMsgID,
                    EbayUserKey = ebayMsgEntity.EbayUserKey
                });
                var result = await EbayMsgService.DeleteEbayMsgAsync(param);
                if (result.IsSuccess)
                {
                    // The local row is kept and stamped with a UTC deletion time instead of being
                    // removed.
                    ebayMsgEntity.DeletionDate = DateTime.UtcNow;
                    await EbayMsgService.UpdateToSqliteAsync(ebayMsgEntity);
                    this.EbayMsgCustomCollection.Remove(ebayMsgCustomSimpleEntity);
                    this.EbayMsgCustomCollection = this.EbayMsgCustomCollection;
                    // Keeps the total in line with the shown items for CanLoadMoreItems. The
                    // remaining items keep their Index numbers, so there is now a gap in the
                    // numbering.
                    this.RecordCount = this.RecordCount - 1;
                    PromptHelper.PromptSuccess($"{LocalResources["Delete"] + LocalResources["Success"]}");
                }
                else
                {
                    PromptHelper.PromptFailure($"{LocalResources["Delete"] + LocalResources["Failure"]}");
                }
            }
            catch (Exception ex)
            {
                LoggerHelper.Current.Error($"{ex.ToString()}");
                PromptHelper.PromptFailure($"{LocalResources["Delete"] + LocalResources["Failure"]}");
            }

        }

        /// <summary>
        /// Replaces the item with the same EbayMsgKey by a converted copy at the same position and
        /// keeps its Index. If no item matches, reading Index from the null match throws, the catch
        /// logs it, and the list stays as it was.
        /// </summary>
        public void SyncToEbayMsgList(EbayMsgCustomEntity ebayMsgCustomEntity)
        {
            if (ebayMsgCustomEntity == null) return;
            // Makes the remove and insert a single step with respect to other calls of this
            // method.
            lock (LockObj)
            {
                try
                {
                    var itemToBeUpdate = this.EbayMsgCustomCollection.Where(p => p.EbayMsgKey == ebayMsgCustomEntity.EbayMsgKey).FirstOrDefault();
                    int itemIndex = this.EbayMsgCustomCollection.IndexOf(itemToBeUpdate);
                    this.EbayMsgCustomCollection.Remove(itemToBeUpdate);
                    var updatedItem = EbayMsgService.ConvertToEbayMsgCustomSimpleEntity(ebayMsgCustomEntity);
                    updatedItem.Index = itemToBeUpdate.Index;
                    this.EbayMsgCustomCollection.Insert(itemIndex, updatedItem);
                }
                catch (Exception ex)
                {
                    LoggerHelper.Current.Error($"{ex.ToString()}");
                }
            }

        }

        /// <summary>
        /// Opens a delete confirmation popup only if no ConfirmPage is already on the popup stack,
        /// so repeated taps do not stack popups. It passes the item and a key string to the page
        /// and deletes nothing itself.
        /// </summary>
        public async void DeleteConfirm(object obj)
        {
            var closeStack = Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopupStack.Where(page => page is ConfirmPage).FirstOrDefault();
            if (closeStack == null)
            {
                // The cast gives null for any other type, and that null is passed to the popup as
                // is.
                var ebayMsgCustomEntity = obj as EbayMsgCustomSimpleEntity;
                await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PushAsync(new ConfirmPage(LocalResources["Confirm"] + " " + LocalResources["Delete"] + " eBay Msg ?", LocalResources["Delete"], "EbayMsgListDeleteConfirm", ebayMsgCustomEntity));
            }
        }

        public Command<object> DeleteCommand
        {
            get
            {


                // Each read builds a new command bound to DeleteConfirm.
                return new Command<object>(DeleteConfirm);
            }
        }

        public ICommand SearchCommand
        {
            get
            {
                // Search reloads from the first page using the current SearchText.
                return new Command(async () =>
                {
                    await this.GetDataFromSqliteAsync();
                });
            }
        }

        public ICommand LoadMoreItemsCommand
        {
            get
            {
                // Ties the load-more action to CanLoadMoreItems; a new command is built on each
                // read.
                return new Command(LoadMoreDataAsync, CanLoadMoreItems);
            }
        }

        internal int ItemIndex { get; set; }
    }
}
