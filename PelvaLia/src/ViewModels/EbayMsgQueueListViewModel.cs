/*
 * Shows a paged list of eBay message queue or log entries for one menu entry, read either from the
 * local SQLite store or from the API. InitializeAsync picks the source from a cached expiry time.
 * That key combines the view model type name, the selected eBay user key and an MD5 of the
 * serialized menu entity, so each user and menu pair has its own five-minute window. A refresh
 * resets paging and replaces the list with page 1, and load-more appends the next page while fewer
 * items are shown than RecordCount reports. Pages fetched from the API are written back to SQLite
 * without being awaited.
 */
using PelvaLia.Helpers;
using PelvaLia.Models;
using PelvaLia.ParamModels;
using PelvaLia.Services;
using Newtonsoft.Json;
using Syncfusion.Data.Extensions;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace PelvaLia.ViewModels
{
    public class EbayMsgQueueListViewModel : BaseViewModel
    {
        /// <summary>
        /// The menu entry decides SourceType and is part of the cache key.
        /// </summary>
        private EbayMsgMenuEntity currentEbayMsgMenuEntity;

        /// <summary>
        /// EbayMsgQueue列表集合
        /// </summary>
        private ObservableCollection<EbayMsgQueueEntity> ebayMsgQueueCollection = new ObservableCollection<EbayMsgQueueEntity>();
        public ObservableCollection<EbayMsgQueueEntity> EbayMsgQueueCollection
        {
            get => ebayMsgQueueCollection;
            set
            {
                ebayMsgQueueCollection = value;
                this.RaisePropertyChanged(() => EbayMsgQueueCollection);
            }
        }

        private string searchText = string.Empty;
        public string SearchText
        {
            get => searchText;
            set
            {
                searchText = value;
                this.RaisePropertyChanged(() => SearchText);
            }
        }
        /// <summary>
        /// The next page number to request. Each successful load advances it only after its items
        /// have been added.
        /// </summary>
        private int currentPage = 1;
        private int pageSize = 10;
        /// <summary>
        /// The total reported by the last search. Load-more stays enabled only while the collection
        /// holds fewer items than this.
        /// </summary>
        public int RecordCount = 0;

        public EbayMsgQueueSearchParam CurrentSearchParam { get; set; }

        /// <summary>
        /// Menu catalog Queue maps to 1 and Log maps to 2. A null menu or any other catalog gives
        /// -1. The value goes into every search and is also stamped onto each entity that comes
        /// from the API.
        /// </summary>
        public int SourceType
        {
            get
            {
                if (currentEbayMsgMenuEntity == null)
                {
                    return -1;
                }
               
                if (this.currentEbayMsgMenuEntity.CataLog == EbayMsgCataLog.Queue)
                {
                    return 1;
                }
                else if (this.currentEbayMsgMenuEntity.CataLog == EbayMsgCataLog.Log)
                {
                    return 2;
                }
                else
                {
                    return -1;
                }
            }
        }

        internal int ItemIndex { get; set; }


        public EbayMsgQueueListViewModel(EbayMsgMenuEntity ebayMsgMenuEntity)
        {
            this.currentEbayMsgMenuEntity = ebayMsgMenuEntity;
        }
        /// <summary>
        /// The cached value is an expiry time in UTC. Because RefreshDataFromAPIAsync writes it in
        /// its finally block, even a failed API load makes the next initialization within five
        /// minutes read from SQLite.
        /// </summary>
        public override async void InitializeAsync()
        {
           
            //判断缓存是否超时
            var cacheTimeOut = await CacheHelper.GetAsync<DateTime>(this.GetType().Name + AppPreferences.CurrentSelectedEbayUser.EbayUserKey.ToString() + EncryptHelper.GetMD5(JsonConvert.SerializeObject(currentEbayMsgMenuEntity)), true);
            if (DateTime.UtcNow < cacheTimeOut)
            {
                //从本地缓存取数据               
                await GetDataFromSqliteAsync();
            }
            else
            {
                //从API取数据
                await RefreshDataFromAPIAsync();
            }
        }
        /// <summary>
        /// The SQLite read always starts at page 1 with pageSize 10, using the same search shape as
        /// the API path.
        /// </summary>
        public async Task GetDataFromSqliteAsync()
        {
            Stopwatch sw = new Stopwatch();
            sw.Start();
            try
            {
                IsBusy = true;
                CanLoadMore = false;
                this.currentPage = 1;
                this.RecordCount = 0;              
                var searchData = new EbayMsgQueueSearchParam()
                {
                    Keyword = SearchText,
                    SearchType = 0,
                    Pager =
                    {
                        PageSize = pageSize,
                        CurrentPage = currentPage
                    },
                    SourceType = SourceType
                };
                // An empty user key means no single account is selected, so the search covers
                // every key in the user's preferences.
                if (AppPreferences.CurrentSelectedEbayUser.EbayUserKey != Guid.Empty)
                {
                    searchData.EbayUserKeyList = new List<Guid>() { AppPreferences.CurrentSelectedEbayUser.EbayUserKey };
                }
                else
                {
                    searchData.EbayUserKeyList = UserInfoPreferences.EbayUserKeyList;
                }
                this.CurrentSearchParam = searchData;
                var result = await EbayMsgService.SearchEbayMsgQueueFromSqliteAsync(searchData);
                // The list is cleared only after the query returns, so the old rows stay visible
                // while it runs. When the result is empty the list ends empty with status
                // StausNodata.
                EbayMsgQueueCollection.Clear();
                if (result.ListData.IsNoData())
                {
                    this.LoadStatus = LoadMoreStatus.StausNodata;
                    return;
                }
                foreach (var entity in result.ListData)
                {
                    EbayMsgQueueCollection.Add(entity);
                }
                this.RecordCount = result.RecordCount;
                // After a local load currentPage becomes 2, so the next load-more fetches page 2
                // from the API instead of SQLite.
                this.currentPage++;
                this.LoadStatus = LoadMoreStatus.StausDefault;
                sw.Stop();
                return;
            }
            catch (Exception ex)
            {
                this.LoadStatus = LoadMoreStatus.StausError;
                LoggerHelper.Current.Error(ex.ToString());
                return;
            }
            finally
            {
                // CanLoadMore is re-enabled in every path, including the empty and error returns.
                IsBusy = false;
                CanLoadMore = true;
            }
        }
        /// <summary>
        /// This restarts paging at page 1 and fully replaces the collection with the API result.
        /// </summary>
        public async Task RefreshDataFromAPIAsync()
        {
            try
            {
                IsBusy = true;
                CanLoadMore = false;
                this.currentPage = 1;
                this.RecordCount = 0;
                var result = await SearchDataFromAPIAsync();
                EbayMsgQueueCollection.Clear();
                if (!result.IsSuccess)
                {
                    LoggerHelper.Current.Error(result.Message);
                    this.LoadStatus = LoadMoreStatus.StausError;
                    return;
                }
                if (result.Data.ListData.IsNoData())
                {
                    this.LoadStatus = LoadMoreStatus.StausNodata;
                    return;
                }
                foreach (var entity in result.Data.ListData)
                {
                    // Key is the queue key text followed by the log key text. It identifies the
                    // row in SQLite and is what the detail view deletes by.
                    entity.Key = entity.EbayMsgQueueKey.ToString() + entity.EbayMsgLogKey.ToString();
                    entity.SourceType = SourceType;
                    EbayMsgQueueCollection.Add(entity);
                }
                this.RecordCount = result.Data.RecordCount;              
                // The SQLite write that follows is discarded rather than awaited, so the list is
                // shown before it completes and any failure in it is not seen here.
                this.currentPage++;

                //这里进行一次全量覆盖
                _ = EbayMsgQueueService.BatchInsertOrReplaceToSqliteAsync(result.Data.ListData);
                this.LoadStatus = LoadMoreStatus.StausDefault;

                return;
            }
            catch (Exception ex)
            {
                this.LoadStatus = LoadMoreStatus.StausError;
                LoggerHelper.Current.Error(ex.ToString());
                return;
            }
            finally
            {
                // The expiry is UtcNow plus five minutes and is compared against UtcNow in
                // InitializeAsync. It is written even when the refresh failed.
                await CacheHelper.SetAsync(this.GetType().Name + AppPreferences.CurrentSelectedEbayUser.EbayUserKey.ToString() + EncryptHelper.GetMD5(JsonConvert.SerializeObject(currentEbayMsgMenuEntity)), DateTime.UtcNow.AddMinutes(5), DateTime.Now.AddMinutes(5), true);
                // Keeps the busy state for another 500 ms after the load ends.
                await Task.Delay(500);
                IsBusy = false;
                CanLoadMore = true;
            }
        }
        /// <summary>
        /// Unlike a refresh, this keeps currentPage and the existing items and appends the fetched
        /// page.
        /// </summary>
        public async void LoadMoreDataFromAPIAsync()
        {
            try
            {
                IsBusy = true;
                CanLoadMore = false;

                var result = await SearchDataFromAPIAsync();
                if (!result.IsSuccess)
                {
                    this.LoadStatus = LoadMoreStatus.StausError;
                    return;
                }
                if (result.Data.ListData.IsNoData())
                {               
                    // Setting RecordCount to the current count makes CanLoadMoreItems return
                    // false, so an empty page stops further load-more requests.
                    this.RecordCount = EbayMsgQueueCollection.Count;
                    this.LoadStatus = LoadMoreStatus.StausEnd;
                    return;
                }
                //取到数据源，赋值给组件
                for (int i = 0; i < result.Data.ListData.Count; i++)
                {
                    var entity = result.Data.ListData[i];
                    entity.Key = entity.EbayMsgQueueKey.ToString() + entity.EbayMsgLogKey.ToString();
                    entity.SourceType = SourceType;
                    EbayMsgQueueCollection.Add(entity);
                }
                this.RecordCount = result.Data.RecordCount;
                // For example, with RecordCount 25 and page size 10, page 3 adds 5 items, the
                // count reaches 25, and the status becomes StausEnd.
                if (EbayMsgQueueCollection.Count >= RecordCount)
                {
                    this.LoadStatus = LoadMoreStatus.StausEnd;
                }
                else
                {
                    this.LoadStatus = LoadMoreStatus.StausDefault;
                }
                _ = EbayMsgQueueService.BatchInsertOrReplaceToSqliteAsync(result.Data.ListData);
                // The page advances only after a successful fetch, so a failed load-more retries
                // the same page next time.
                this.currentPage++;
                return;
            }
            catch (Exception ex)
            {
                this.LoadStatus = LoadMoreStatus.StausError;
                LoggerHelper.Current.Error(ex.ToString());
                return;
            }
            finally
            {
                IsBusy = false;
                CanLoadMore = true;
            }
        }
        /// <summary>
        /// This builds the search from the current SearchText and currentPage and records it in
        /// CurrentSearchParam.
        /// </summary>
        public async Task<ResultData<PagedList<EbayMsgQueueEntity>>> SearchDataFromAPIAsync()
        {          
            var searchData = new EbayMsgQueueSearchParam()
            {
                Keyword = SearchText,
                SearchType = 0,
                Pager =
                {
                    PageSize = pageSize,
                    CurrentPage = currentPage
                },
                SourceType = SourceType
            };
            if (AppPreferences.CurrentSelectedEbayUser.EbayUserKey != Guid.Empty)
            {
                searchData.EbayUserKeyList = new List<Guid>() { AppPreferences.CurrentSelectedEbayUser.EbayUserKey };
            }
            else
            {
                searchData.EbayUserKeyList = UserInfoPreferences.EbayUserKeyList;
            }
            this.CurrentSearchParam = searchData;
            var result = await EbayMsgService.SearchEbayMsgQueue(searchData);
            // A missing Data is turned into a failure, so callers that check only IsSuccess never
            // read a null Data.
            if (result.Data == null)
            {
                result.IsSuccess = false;
            }
            return result;
        }

        /// <summary>
        /// The same collection is assigned back to raise a property change for the binding.
        /// RecordCount is decremented so the comparison in CanLoadMoreItems stays in step with the
        /// shorter list.
        /// </summary>
        public void DeleteEbayMsgInCollection(EbayMsgQueueEntity ebayMsgQueueEntity)
        {
            try
            {
                this.EbayMsgQueueCollection.Remove(ebayMsgQueueEntity);
                this.EbayMsgQueueCollection = this.EbayMsgQueueCollection;
                this.RecordCount--;
            }
            catch (Exception ex)
            {
                LoggerHelper.Current.Error(ex.ToString());
            }
        }
        #region 禁止Grid上下滚动触发SfListView的LoadMore事件
        /// <summary>
        /// This is the can-execute check of LoadMoreItemsCommand. For example, 10 shown items
        /// against a RecordCount of 25 allows loading more.
        /// </summary>
        private bool CanLoadMoreItems()
        {
            return EbayMsgQueueCollection.Count < RecordCount;
        }

        /// <summary>
        /// 部分刷新命令
        /// </summary>
        public ICommand RefreshCommand => new Command(async () =>
        {
            // The command properties build a new Command on each read. Refresh always goes back to
            // the API, whatever the cache expiry says.
            await RefreshDataFromAPIAsync();
        });
        /// <summary>
        /// 搜索命令
        /// </summary>
        public ICommand SearchCommand => new Command(async () =>
        {
            // Search reuses the full refresh: SearchText becomes the Keyword when the search is
            // built, and paging restarts at page 1.
            await RefreshDataFromAPIAsync();

        });
        /// <summary>
        /// 加载更多数据命令
        /// </summary>
        public ICommand LoadMoreItemsCommand => new Command(LoadMoreDataFromAPIAsync, CanLoadMoreItems);
        #endregion
    }
}
