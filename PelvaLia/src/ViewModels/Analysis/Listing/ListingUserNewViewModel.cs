/*
 * Loads a pie-chart breakdown and a paged table of eBay-user listing counts for one ListingType,
 * and caches each request with CacheHelper for 120 minutes. InitializeAsync starts both loads
 * without awaiting them, so they run concurrently and IsBusy is cleared after 500 ms whether or
 * not they have finished. The first table page is requested with CurrentPage 1 and handed to
 * HandleTableCountData. Later pages come from LoadMoreCommand, which pre-increments CurrentPage,
 * relabels and renumbers the rows, appends them on the main thread and resizes the table. Paging
 * ends only when a page comes back with no data.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using PelvaLia.Helpers;
using PelvaLia.Models;
using PelvaLia.ParamModels.Analysis;
using PelvaLia.Services.Analysis;
using Xamarin.Forms;

namespace PelvaLia.ViewModels.Analysis.Listing
{
    public class ListingUserNewViewModel : ListingBaseNewViewModel
    {
        private ObservableCollection<EbayListingEbayUserPieCountEntity> listingPieCountCollection = new ObservableCollection<EbayListingEbayUserPieCountEntity>();

        /// <summary>
        /// The same key strings appear in ListingUserLoadMoreViewModel, so both classes share
        /// cached entries for equal parameters.
        /// </summary>
        private const string ListingPieCountCacheKey = "Analysis.Listing.ListingEbayUserViewModel.ListingPieCountCollection";

        private const string ListingTableCountCacheKey = "Analysis.Listing.ListingEbayUserViewModel.ListingTableCountCollection";

        public ObservableCollection<EbayListingEbayUserPieCountEntity> ListingPieCountCollection
        {
            get
            {
                return listingPieCountCollection;
            }

            set
            {
                listingPieCountCollection = value;
                // Uses the expression-based RaisePropertyChanged overload. Clear and Add on the
                // existing instance notify through CollectionChanged instead.
                RaisePropertyChanged(() => ListingPieCountCollection);
            }
        }

        /// <summary>
        /// Holds the page of the table last requested. Load-more increments it before fetching and
        /// decrements it again if the fetch throws.
        /// </summary>
        public int CurrentPage { get; set; } = 1;

        /// <summary>
        /// Sent as the request's PageSize on every table fetch, for the first page and for
        /// load-more alike.
        /// </summary>
        public int PageSize { get; set; } = 15;

        public ListingUserNewViewModel(ListingType listingType, string listingChartTitle)
        {
            ListingType = listingType;
            ListingChartTitle = listingChartTitle;
        }

        public override async void InitializeAsync()
        {
            base.InitializeAsync();
            IsBusy = true;

            // Neither call is awaited, and the table height returned by GetTableCountDataAsync is
            // discarded.
            GetPieCountDataAsync();
            GetTableCountDataAsync();

            await Task.Delay(500);
            IsBusy = false;
        }

        /// <summary>
        /// Gets the pie count data asynchronous.
        /// </summary>
        /// <returns>The pie count data asynchronous.</returns>
        public async Task GetPieCountDataAsync()
        {
            try
            {
                var result = await CacheHelper.GetOrSetAsync(ListingPieCountCacheKey + GetParamKey(ListingType), async () =>
                {
                    var result = await ListingAnalysisService.GetEbayListingEbayUserPieCount(GetLastThreeDaysParam(ListingType));
                    return CheckResultData(result);
                }, DateTime.Now.AddMinutes(120));

                ListingPieCountCollection.Clear();
                // The collection is cleared first, so a null result leaves the pie empty while
                // LoadStatus reports no data.
                if (result == null)
                {
                    LoadStatus = LoadMoreStatus.StausNodata;
                    return;
                }

                var sum = result.Sum(t => t.Count);
                foreach (var res in result)
                {
                    if (sum == 0)
                    {
                        res.Percentage = "0%";
                    }
                    else
                    {
                        // The value is rounded to two decimals and parsed back so that trailing
                        // zeros drop; for example, 1 out of 4 gives "25.00" → "25%".
                        res.Percentage = (double.Parse((((double) res.Count / sum) * 100).ToString("0.00"))).ToString() + "%";
                    }

                    if (res.Count > 0)
                        ListingPieCountCollection.Add(res);
                }

                LoadStatus = LoadMoreStatus.StausDefault;
            }
            catch (Exception ex)
            {
                // Errors are only logged, and LoadStatus is not changed.
                LoggerHelper.Current.Error(ex.ToString());
            }
        }

        /// <summary>
        /// Gets the table count data asynchronous.
        /// </summary>
        /// <returns>The table count data asynchronous.</returns>
        public async Task<double> GetTableCountDataAsync()
        {
            try
            {
                // Paging is reset to 1. The page is not advanced here, because load-more
                // pre-increments it before each fetch.
                CurrentPage = 1;
                CanLoadMore = true;
                var lastWeekParam = GetLastWeekParam(ListingType);
                lastWeekParam.PageSize = PageSize;
                lastWeekParam.CurrentPage = CurrentPage;
                // The key hashes the serialized parameter, page number included, so each page is
                // cached under its own entry.
                var result = await CacheHelper.GetOrSetAsync(ListingTableCountCacheKey + EncryptHelper.GetMD5(Newtonsoft.Json.JsonConvert.SerializeObject(lastWeekParam)), async () =>
                {
                    var result = await ListingAnalysisService.GetEbayListingEbayUserCount(lastWeekParam);
                    return CheckResultData(result);
                }, DateTime.Now.AddMinutes(120));
                Func<string, string> lastThreeDaysGroupFunc = (groupName) =>
                {
                    return groupName == "Total" ? LocalResources["Total"] : groupName;
                };
                return HandleTableCountData(result, ListingTableCountCollection, lastThreeDaysGroupFunc);
            }
            catch (Exception ex)
            {
                LoggerHelper.Current.Error(ex.ToString());
                // 250 is the fallback height. CanLoadMore stays true, so load-more may still run
                // after a failed first page.
                return 250;
            }
        }

        public ICommand LoadMoreCommand => new Command(LoadMoreTableCountDataAsync);

        public void LoadMoreTableCountDataAsync()
        {
            // IsBusy is set before the work is queued, so a second command that arrives before the
            // dispatched work runs is turned away.
            if (IsBusy || !CanLoadMore)
            {
                return;
            }

            IsBusy = true;

            // The work is queued to the UI thread and the method returns at once, so collection
            // and property updates happen on that thread.
            Device.BeginInvokeOnMainThread(async () =>
            {
                try
                {
                    IsBusy = true;
                    var lastWeekParam = GetLastWeekParam(ListingType);
                    lastWeekParam.PageSize = PageSize;
                    // Pre-increment: after the first page (1), the first load-more requests page
                    // 2.
                    lastWeekParam.CurrentPage = ++CurrentPage;
                    var result = await CacheHelper.GetOrSetAsync(ListingTableCountCacheKey + EncryptHelper.GetMD5(Newtonsoft.Json.JsonConvert.SerializeObject(lastWeekParam)), async () =>
                    {
                        var result = await ListingAnalysisService.GetEbayListingEbayUserCount(lastWeekParam);
                        return CheckResultData(result);
                    }, DateTime.Now.AddMinutes(120));
                    Func<string, string> lastThreeDaysGroupFunc = (groupName) =>
                    {
                        return groupName == "Total" ? LocalResources["Total"] : groupName;
                    };
                    // An empty page ends paging. The return still passes through finally, which
                    // clears IsBusy.
                    if (result.IsNoData())
                    {
                        CanLoadMore = false;
                        LoadStatus = LoadMoreStatus.StausNodata;
                        return;
                    }

                    // New groups are numbered after the highest existing index. With a maximum of
                    // 14, new groups A and B get 15 and 16, in order of first appearance.
                    var maxBigGroupIndexInCollection = ListingTableCountCollection.Max(s => s.BigGroupIndex);
                    var groupNameList = result.Select(s => s.BigGroupName).Distinct().ToList();
                    for (var i = 0; i < groupNameList.Count; i++)
                    {
                        result.ForEach(item =>
                        {
                            if (groupNameList[i] == item.BigGroupName)
                            {
                                item.BigGroupIndex = i + maxBigGroupIndexInCollection + 1;
                            }
                        });
                    }

                    foreach (var item in result)
                    {
                        // This check reads the server's SmallGroupName before the next block
                        // overwrites it, so the order matters. Only Amount rows keep the group
                        // name, so the name shows once per group.
                        if (item.SmallGroupName == "Amount")
                        {
                            item.BigGroupName = lastThreeDaysGroupFunc(item.BigGroupName);
                        }
                        else
                        {
                            item.BigGroupName = "";
                        }

                        // A Fee row with an empty Name becomes the localized fee total. Any other
                        // Fee row is flagged IsFeeField and labelled with its own Name.
                        if (item.SmallGroupName == "Fee")
                        {
                            if (item.Name == "")
                            {
                                item.SmallGroupName = LocalResources[item.SmallGroupName] + LocalResources["Total"];
                            }
                            else
                            {
                                item.IsFeeField = true;
                                item.SmallGroupName = item.Name;
                            }
                        }
                        else
                        {
                            // All other small-group names are looked up as localization keys.
                            item.SmallGroupName = LocalResources[item.SmallGroupName];
                        }

                        // Rows are appended one at a time to the existing collection, and each
                        // addition raises CollectionChanged.
                        ListingTableCountCollection.Add(item);
                    }

                    if (ListingTableCountCollection.Count == 0)
                    {
                        ListingTableCountHeightRequest = 250;
                    }
                    else
                    {
                        // The height is 45 per row plus one extra 45; for example, 30 rows give 31
                        // × 45 = 1395.
                        ListingTableCountHeightRequest = (ListingTableCountCollection.Count + 1) * 45;
                    }

                    LoadStatus = LoadMoreStatus.StausDefault;
                }
                catch (Exception ex)
                {
                    // Undoes the pre-increment, so the next load-more requests the same page
                    // again.
                    CurrentPage--;
                    LoggerHelper.Current.Error(ex.ToString());
                }
                finally
                {
                    await Task.Delay(500);
                    IsBusy = false;
                }
            });

        }
    }
}
