/*
 * Loads a pie-chart breakdown and a paged table of eBay-user listing counts for one ListingType,
 * and reads both through CacheHelper with a 120-minute expiry. InitializeAsync awaits the pie
 * load, then the first table page, and sets NoData/HasData from the two collections. Later pages
 * come through LoadMoreCommand, which appends rows with renumbered group indexes and relabelled
 * cells and then recomputes the table height. CurrentPage, CanLoadMore and LoadMoreStatus are
 * shared by the first-page load and load-more. The first load resets the page to 1 and leaves it
 * at 2, and each successful load-more advances it by one.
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
    public class ListingUserLoadMoreViewModel : ListingBaseNewViewModel
    {
        private ObservableCollection<EbayListingEbayUserPieCountEntity> listingPieCountCollection = new ObservableCollection<EbayListingEbayUserPieCountEntity>();

        /// <summary>
        /// The same key strings appear in ListingUserNewViewModel, so both classes read and write
        /// the same cache entries when their parameters are equal.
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
                RaisePropertyChanged(nameof(ListingPieCountCollection));
            }
        }

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raises this class's own PropertyChanged event. Only the ListingPieCountCollection setter
        /// uses it; Clear and Add on the existing collection notify through ObservableCollection's
        /// CollectionChanged instead.
        /// </summary>
        private void RaisePropertyChanged(string name)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(name));
            }
        }

        public ListingUserLoadMoreViewModel(ListingType listingType, string listingChartTitle)
        {
            ListingType = listingType;
            ListingChartTitle = listingChartTitle;
        }

        public override async void InitializeAsync()
        {
            base.InitializeAsync();
            // IsBusy stays true until both loads finish and a further 500 ms pass.
            IsBusy = true;

            // The loads run in sequence. The table load sets LoadMoreStatus to StausLoading at its
            // start, so it replaces whatever status the pie load wrote.
            await GetPieCountDataAsync();
            ListingTableCountHeightRequest = await GetTableCountDataAsync();

            // NoData is set only when both collections are empty; if either has rows, HasData is
            // set instead.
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
        /// Gets the pie count data asynchronous.
        /// </summary>
        /// <returns>The pie count data asynchronous.</returns>
        public async Task GetPieCountDataAsync()
        {
            try
            {
                // The key joins the prefix with GetParamKey(ListingType), so each listing type has
                // its own cached pie. The factory runs only on a cache miss, and the expiry is an
                // absolute time two hours from now.
                var result = await CacheHelper.GetOrSetAsync(ListingPieCountCacheKey + GetParamKey(ListingType), async () =>
                {
                    var result = await ListingAnalysisService.GetEbayListingEbayUserPieCount(GetLastThreeDaysParam(ListingType));
                    return CheckResultData(result);
                }, DateTime.Now.AddMinutes(120));

                // The collection is cleared before the null check, so a null result leaves the
                // chart empty rather than showing the previous slices.
                ListingPieCountCollection.Clear();
                if (result == null)
                {
                    LoadMoreStatus = LoadMoreStatus.StausNodata;
                    return;
                }

                // The sum includes zero-count entries, which add nothing to it; those entries are
                // skipped below so the chart gets no empty slices.
                var sum = result.Sum(t => t.Count);
                foreach (var res in result)
                {
                    if (sum == 0)
                    {
                        res.Percentage = "0%";
                    }
                    else
                    {
                        // The value is rounded to two decimals and then parsed back, so ToString
                        // drops trailing zeros. A count of 1 out of 3 gives 33.333… → "33.33" →
                        // "33.33%", and 1 out of 2 gives 50 → "50.00" → "50%".
                        res.Percentage = (double.Parse((((double) res.Count / sum) * 100).ToString("0.00"))).ToString() + "%";
                    }

                    if (res.Count > 0)
                        ListingPieCountCollection.Add(res);
                }

                LoadMoreStatus = LoadMoreStatus.StausDefault;
            }
            catch (Exception ex)
            {
                // Errors are only logged, and LoadMoreStatus keeps its previous value.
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
                // Paging is reset so that the first page is requested however far load-more had
                // advanced.
                CurrentPage = 1;
                LoadMoreStatus = LoadMoreStatus.StausLoading;
                CanLoadMore = true;
                var lastWeekParam = GetLastWeekParam(ListingType);
                lastWeekParam.PageSize = PageSize;
                lastWeekParam.CurrentPage = CurrentPage;
                // The key hashes the whole serialized parameter, page number included, so each
                // page and parameter combination is cached separately.
                var result = await CacheHelper.GetOrSetAsync(ListingTableCountCacheKey + EncryptHelper.GetMD5(Newtonsoft.Json.JsonConvert.SerializeObject(lastWeekParam)), async () =>
                {
                    var result = await ListingAnalysisService.GetEbayListingEbayUserCount(lastWeekParam);
                    return CheckResultData(result);
                }, DateTime.Now.AddMinutes(120));
                // Maps the server group name "Total" to its localized text; every other name
                // passes through unchanged.
                Func<string, string> lastThreeDaysGroupFunc = (groupName) =>
                {
                    return groupName == "Total" ? LocalResources["Total"] : groupName;
                };
                // The page is advanced before the data is handed over, so the next load-more
                // requests page 2.
                CurrentPage++;
                return HandleTableCountData(result, ListingTableCountCollection, lastThreeDaysGroupFunc, false);
            }
            catch (Exception ex)
            {
                CanLoadMore = false;
                LoadMoreStatus = LoadMoreStatus.StausError;
                LoggerHelper.Current.Error(ex.ToString());
                // 250 is the fallback table height, the same value load-more uses for an empty
                // table. CanLoadMore is cleared, so load-more does nothing after a failed first
                // load.
                return 250;
            }
        }


        /// <summary>
        /// The expression body creates a new Command each time the property is read.
        /// </summary>
        public ICommand LoadMoreCommand => new Command(LoadMoreTableCountDataAsync);

        public async void LoadMoreTableCountDataAsync()
        {
            try
            {
                // Only CanLoadMore is checked here; IsBusy does not turn away a second call.
                if (!CanLoadMore)
                {
                    return;
                }
                IsBusy = true;
                LoadMoreStatus = LoadMoreStatus.StausLoading;
                var lastWeekParam = GetLastWeekParam(ListingType);
                lastWeekParam.PageSize = PageSize;
                lastWeekParam.CurrentPage = CurrentPage;
                // Same per-page cache key scheme as the first-page load, now using the current
                // page number.
                var result = await CacheHelper.GetOrSetAsync(ListingTableCountCacheKey + EncryptHelper.GetMD5(Newtonsoft.Json.JsonConvert.SerializeObject(lastWeekParam)), async () =>
                {
                    var result = await ListingAnalysisService.GetEbayListingEbayUserCount(lastWeekParam);
                    return CheckResultData(result);
                }, DateTime.Now.AddMinutes(120));
                Func<string, string> lastThreeDaysGroupFunc = (groupName) =>
                {
                    return groupName == "Total" ? LocalResources["Total"] : groupName;
                };
                // An empty page ends paging: CanLoadMore is cleared and nothing is appended.
                if (result.IsNoData())
                {
                    CanLoadMore = false;
                    LoadMoreStatus = LoadMoreStatus.StausEnd;
                    return;
                }

                // PageSize is compared with the number of distinct big-group names, not with the
                // row count. A page with fewer groups than PageSize is treated as the last one,
                // but its rows are still appended below.
                if (result.Select(s => s.BigGroupName).Distinct().Count() < PageSize)
                {
                    CanLoadMore = false;
                    LoadMoreStatus = LoadMoreStatus.StausEnd;
                }
                else
                {
                    LoadMoreStatus = LoadMoreStatus.StausDefault;
                }

                // New groups are numbered after the highest index already shown. With a maximum of
                // 14 and new groups A and B, A's rows get 15 and B's get 16, in order of first
                // appearance.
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

                // Existing rows are copied into a new collection, and the property is given that
                // new instance rather than having rows appended in place.
                var temp = new ObservableCollection<MobileNearlyThreeDaysTableCountEntity>();
                foreach (var item in ListingTableCountCollection)
                {
                    temp.Add(item);
                }

                foreach (var item in result)
                {
                    // These checks read the server's SmallGroupName before it is overwritten
                    // below, so the order of the two blocks matters. Only the Amount row keeps the
                    // group name, so the name shows once per group.
                    if (item.SmallGroupName == "Amount")
                    {
                        item.BigGroupName = lastThreeDaysGroupFunc(item.BigGroupName);
                    }
                    else
                    {
                        item.BigGroupName = "";
                    }

                    // A Fee row with an empty Name is the fee total and gets localized "Fee"
                    // followed by "Total". Any other Fee row is flagged IsFeeField and labelled
                    // with its own Name.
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

                    temp.Add(item);
                }

                ListingTableCountCollection = temp;
                if (ListingTableCountCollection.Count == 0)
                {
                    ListingTableCountHeightRequest = 250;
                }
                else
                {
                    // The height is 45 per row plus one extra 45; for example, 20 rows give 21 ×
                    // 45 = 945.
                    ListingTableCountHeightRequest = (ListingTableCountCollection.Count + 1) * 45;
                }

                // This line is reached only on success, so a failed page is requested again on the
                // next call.
                CurrentPage++;
            }
            catch (Exception ex)
            {
                // CanLoadMore is left unchanged here, so a later command can retry.
                LoadMoreStatus = LoadMoreStatus.StausError;
                LoggerHelper.Current.Error(ex.ToString());
            }
            finally
            {
                // The finally block runs on every path, including the early returns.
                await Task.Delay(500);
                IsBusy = false;
            }
        }
    }
}
