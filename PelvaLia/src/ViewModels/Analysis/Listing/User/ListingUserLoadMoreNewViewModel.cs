/*
 * Drives a listing page for eBay accounts with a pie chart and a paged count table, for the
 * listing type fixed at construction. InitializeAsync loads the pie and then restarts paging and
 * loads page 1 of the table. LoadMoreTableCountDataAsync fetches the following pages on a
 * background task, renumbers their group indexes to continue after the rows already shown, and
 * swaps in a new collection holding the old and new rows. CurrentPage, CanLoadMore and
 * LoadMoreStatus are shared by both paths: the first-page load resets them, each merged page
 * advances CurrentPage, and an empty or short page turns CanLoadMore off. An Interlocked flag
 * stops load-more calls from overlapping.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using PelvaLia.Helpers;
using PelvaLia.Models;
using PelvaLia.ParamModels.Analysis;
using PelvaLia.Services.Analysis;
using Newtonsoft.Json;
using Xamarin.Forms;

namespace PelvaLia.ViewModels.Analysis.Listing.User
{
    /// <summary>
    /// Ebay Account ListingTable加载更多
    /// </summary>
    public class ListingUserLoadMoreNewViewModel : ListingBaseNewViewModel
    {
        //Ebay Account饼状图缓存
        private const string ListingPieCountCacheKey = "Analysis.Listing.ListingEbayUserViewModel.ListingPieCountCollection";
        //Ebay Account数据列表缓存
        private const string ListingTableCountCacheKey = "Analysis.Listing.ListingEbayUserViewModel.ListingTableCountCollection";
        /// <summary>
        /// The stored ListingType feeds both the cache keys and the request parameters of every
        /// load; ListingChartTitle is stored as given.
        /// </summary>
        public ListingUserLoadMoreNewViewModel(ListingType listingType, string listingChartTitle)
        {
            ListingType = listingType;
            ListingChartTitle = listingChartTitle;
        }

        /// <summary>
        /// Refilled in place by GetPieCountDataAsync through Clear and Add; the setter runs only
        /// when the whole collection is replaced.
        /// </summary>
        private ObservableCollection<EbayListingEbayUserPieCountEntity> listingPieCountCollection = new ObservableCollection<EbayListingEbayUserPieCountEntity>();
        /// <summary>
        /// 饼状图集合
        /// </summary>
        public ObservableCollection<EbayListingEbayUserPieCountEntity> ListingPieCountCollection
        {
            get
            {
                return listingPieCountCollection;
            }
            set
            {
                listingPieCountCollection = value;
                RaisePropertyChanged("ListingPieCountCollection");
            }
        }

        /// <summary>
        /// Declared on this class; the ListingPieCountCollection setter reports its change through
        /// this event, by name string, using the helper below.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;
        void RaisePropertyChanged(string name)
        {
            // With no subscribers the event is null and nothing is raised.
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(name));
            }
        }



        /// <summary>
        /// 加载ViewModel数据
        /// </summary>
        public override async void InitializeAsync()
        {
            base.InitializeAsync();
            // IsBusy covers the pie load and the first table page, and is cleared after the 500 ms
            // delay.
            IsBusy = true;
            //获取饼状图数据
            await GetPieCountDataAsync();
            //获取数据列表加载数据
            await GetTableCountDataAsync();
            // The page counts as having data if either the pie or the first table page has rows.
            if (ListingPieCountCollection.Count == 0 && ListingTableCountCollection.Count == 0)
            {
                NoData = true;
                HasData = false;
            }
            else
            {
                NoData = false;
                HasData = true;
            }
            await Task.Delay(500);
            IsBusy = false;
        }

        /// <summary>
       /// 获取饼状图数据
       /// </summary>
       /// <returns></returns>
        public async Task GetPieCountDataAsync()
        {
            // Exceptions are logged and swallowed, so InitializeAsync still goes on to load the
            // table.
            try
            {
                // GetParamKey receives ListingType, so new and ended listings get different
                // entries under the same prefix.
                var chartData = await CacheHelper.GetOrSetAsync(ListingPieCountCacheKey + GetParamKey(ListingType),
                    async () =>
                    {
                        var resultData =
                            await ListingAnalysisService.GetEbayListingEbayUserPieCount(
                                GetLastThreeDaysParam(ListingType));
                        return CheckResultData(resultData);
                    },
                    DateTime.Now.AddMinutes(120),
                    false);
                // The pie is cleared only after the fetch returns; if the fetch throws, the old
                // slices stay.
                ListingPieCountCollection.Clear();
                //处理获取到的数据
                if (chartData == null)
                {
                    // A null pie result sets StausNodata, but GetTableCountDataAsync runs next in
                    // InitializeAsync and sets LoadMoreStatus to StausLoading.
                    LoadMoreStatus = PelvaLia.Helpers.LoadMoreStatus.StausNodata;
                    return;
                }

                var pieModelTotalCount = chartData.Sum(t => t.Count);
                foreach (var pieModel in chartData)
                {
                    if (pieModelTotalCount == 0)
                    {
                        pieModel.Percentage = "0%";
                    }
                    else
                    {

                        //计算饼状图百分比并格式化为小数点后2位
                        double numStr = ((double)pieModel.Count / pieModelTotalCount) * 100;
                        // Rounds to two decimals through a string, dropping trailing zeros. For
                        // example, Count 2 of total 3 gives 66.666… then "66.67%", while 3 of 4
                        // gives 75.00 then "75%".
                        numStr = double.Parse(numStr.ToString("0.00"));

                        pieModel.Percentage = numStr.ToString() + "%";
                    }
                    // Zero-count slices are not added, so the chart shows only nonzero ones.
                    if (pieModel.Count > 0)
                    {
                        ListingPieCountCollection.Add(pieModel);
                    }

                }

                LoadMoreStatus = PelvaLia.Helpers.LoadMoreStatus.StausDefault;
            }
            catch (Exception ex)
            {
                //捕获全部异常
                LoggerHelper.Current.Error(ex.ToString());
            }

        }

        /// <summary>
        /// 获取数据列表
        /// </summary>
        /// <returns></returns>
        public async Task GetTableCountDataAsync()
        {

            // Loads the first table page and resets the paging state that
            // LoadMoreTableCountDataAsync continues from.
            try
            {

                // Restarts paging: page 1, load-more enabled and a loading status, whatever
                // earlier pages were shown.
                CurrentPage = 1;
                LoadMoreStatus = PelvaLia.Helpers.LoadMoreStatus.StausLoading;
                //重置更多数据为ture
                CanLoadMore = true;
                var ebayListingCountParam = GetLastWeekParam(ListingType);
                ebayListingCountParam.PageSize = PageSize;
                ebayListingCountParam.CurrentPage = CurrentPage;
                // Page size and page number are part of the serialized request, so each page is
                // cached under its own MD5 key.
                var json = JsonConvert.SerializeObject(ebayListingCountParam);
                var md5 = EncryptHelper.GetMD5(json);
                var tableCountData = await CacheHelper.GetOrSetAsync(ListingTableCountCacheKey + md5,
                    async () =>
                    {
                        var resultData =
                            await ListingAnalysisService.GetEbayListingEbayUserCount(ebayListingCountParam);
                        return CheckResultData(resultData);
                    },
                    DateTime.Now.AddMinutes(120),
                    false);

                Func<string, string> getBigGroupName = groupName =>
                {
                    return groupName == "Total" ? LocalResources["Total"] : groupName;
                };
                // After page 1 is fetched, CurrentPage becomes 2, which is the first page a later
                // load-more requests.
                CurrentPage++;
                // HandleTableCountDataNew fills ListingTableCountCollection with the first page,
                // and its result is the table height.
                ListingTableCountHeightRequest = HandleTableCountDataNew(tableCountData, ListingTableCountCollection, getBigGroupName, false);
            }
            catch (Exception ex)
            {

                // On failure, load-more is disabled, the error status is shown and the table falls
                // back to a height of 250.
                CanLoadMore = false;
                LoadMoreStatus = PelvaLia.Helpers.LoadMoreStatus.StausError;
                //捕获全部异常
                LoggerHelper.Current.Error(ex.ToString());
                ListingTableCountHeightRequest = 250;
            }
        }

        /// <summary>
        /// 加载更多数据
        /// </summary>
        private int isLoadingMore;
        /// <summary>
        /// Returns immediately while another load-more runs. CompareExchange sets isLoadingMore
        /// from 0 to 1 only for the first caller; later callers see 1 and get a completed task
        /// without fetching.
        /// </summary>
        public Task LoadMoreTableCountDataAsync()
        {
            if (Interlocked.CompareExchange(ref isLoadingMore, 1, 0) != 0)
            {
                return Task.CompletedTask;
            }
            // The fetch and the property updates run inside Task.Run rather than on the caller's
            // context.
            return Task.Run(async () =>
            {
                try
                {
                    // If paging has ended, nothing is fetched, but the finally block still clears
                    // the flag and IsBusy.
                    if (CanLoadMore)
                    {
                        IsBusy = true;
                        LoadMoreStatus = PelvaLia.Helpers.LoadMoreStatus.StausLoading;
                        //constructor parameter
                        var ebayListingCountParam = GetLastWeekParam(ListingType);
                        ebayListingCountParam.PageSize = PageSize;
                        ebayListingCountParam.CurrentPage = CurrentPage;

                        // Uses the same key scheme as the first page, so a page already fetched
                        // within the expiry can be served from cache.
                        var tableCountData = await CacheHelper.GetOrSetAsync(ListingTableCountCacheKey +  EncryptHelper.GetMD5(JsonConvert.SerializeObject(ebayListingCountParam)),
                            async () =>
                            {
                                var resultData =
                                    await ListingAnalysisService.GetEbayListingEbayUserCount(ebayListingCountParam);
                                return CheckResultData(resultData);
                            },
                            DateTime.Now.AddMinutes(120),
                            false);

                        Func<string, string> getBigGroupName = groupName =>
                        {
                            return groupName == "Total" ? LocalResources["Total"] : groupName;
                        };
                        // An empty page ends paging and returns without touching the collection or
                        // CurrentPage.
                        if (tableCountData.IsNoData())
                        {
                            //没有数据
                            CanLoadMore = false;
                            LoadMoreStatus = PelvaLia.Helpers.LoadMoreStatus.StausEnd;
                            return;
                        }
                        // A page is judged short by its distinct BigGroupName values, not by row
                        // count. For example, with PageSize 10, a page holding 7 groups is the
                        // last one, while 10 groups keeps load-more enabled.
                        if (tableCountData.Select(s => s.BigGroupName).Distinct().Count() < PageSize)
                        {
                            //没有数据
                            CanLoadMore = false;
                            LoadMoreStatus = PelvaLia.Helpers.LoadMoreStatus.StausEnd;
                        }
                        else
                        {
                            LoadMoreStatus = PelvaLia.Helpers.LoadMoreStatus.StausDefault;
                        }
                        // Max over an empty collection throws; the catch then sets the error
                        // status, and CurrentPage is unchanged.
                        var maxBigGroupIndexInCollection = ListingTableCountCollection.Max(s => s.BigGroupIndex);
                        var groupNameList = tableCountData.Select(s => s.BigGroupName).Distinct().ToList();
                        // New groups are numbered in order of first appearance after the highest
                        // existing index. For example, with a current maximum of 9 and new groups
                        // A and B, their rows get 10 and 11.
                        for (int i = 0; i < groupNameList.Count; i++)
                        {
                            tableCountData.ForEach(item =>
                            {
                                if (groupNameList[i] == item.BigGroupName)
                                {
                                    item.BigGroupIndex = i + maxBigGroupIndexInCollection + 1;
                                }
                            });
                        }

                        //将加载更多这次获得的最新数据，添加到全局集合中，用来做 分页显示
                        var collection = new ObservableCollection<MobileNearlyThreeDaysTableCountEntity>();
                        // Existing rows are copied into a fresh collection, and the merged
                        // collection is assigned through the setter, so the table is replaced by
                        // one property change.
                        foreach (var item in ListingTableCountCollection)
                        {
                            collection.Add(item);
                        }
                        // The true flag is passed for this appending call; the returned height is
                        // ignored, and the height is recomputed below.
                        HandleTableCountDataNew(tableCountData, collection, getBigGroupName, true);
                        ListingTableCountCollection = collection;
                        if (ListingTableCountCollection.Count == 0)
                        {
                            // An empty table keeps the same fixed fallback height as on failure.
                            ListingTableCountHeightRequest = 250;
                        }
                        else
                        {
                            // Each row is given 45 units of height; for example, 12 rows give 540.
                            ListingTableCountHeightRequest = ListingTableCountCollection.Count * 45;
                        }


                        // CurrentPage advances only after a page has been merged; an empty page, a
                        // disabled load-more or an exception leaves it unchanged.
                        CurrentPage++;
                    }
                }
                catch (Exception ex)
                {

                    LoadMoreStatus = PelvaLia.Helpers.LoadMoreStatus.StausError;
                    //捕获全部异常
                    LoggerHelper.Current.Error(ex.ToString());
                }
                finally
                {
                    // The flag is released before the 500 ms delay, so a new load-more can start
                    // while IsBusy is still true.
                    Interlocked.Exchange(ref isLoadingMore, 0);
                    await Task.Delay(500);
                    IsBusy = false;
                }
            });
        }


        /// <summary>
        /// 加载更多command
        /// </summary>
        public ICommand LoadMoreCommand
        {
            get
            {
                // Each read returns a new Command; the Task from LoadMoreTableCountDataAsync is
                // not awaited, and repeated executions are dropped by its isLoadingMore flag.
                return new Command(() => LoadMoreTableCountDataAsync());
            }
        }
    }
}
