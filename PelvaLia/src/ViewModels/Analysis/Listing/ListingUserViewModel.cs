/*
 * Fills the eBay account listing page with two pie charts (new and ended listings) and two count
 * tables, then sets the data flags. InitializeAsync runs the four loads one after another; each
 * reads through CacheHelper under a per-chart prefix plus GetParamKey(). The pie loader turns
 * counts into percentage labels and keeps only nonzero slices. The table loader passes the data to
 * HandleTableCountData and returns the height it produces, which InitializeAsync assigns to the
 * matching height property. Failures are logged inside each loader, so one failed load does not
 * stop the others.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using PelvaLia.Helpers;
using PelvaLia.Models;
using PelvaLia.ParamModels.Analysis;
using PelvaLia.Services.Analysis;
using Xamarin.Forms;

namespace PelvaLia.ViewModels.Analysis.Listing
{
    /// <summary>
    /// Ebay Account Listing列表的ViewModel
    /// </summary>
    public class ListingUserViewModel:ListingBaseViewModel
    {
        //Ebay Account新listing饼状图缓存
        private const string NewListingPieCountCollectionSqliteKeyValueTableKey =
            "Analysis.Listing.ListingEbayUserViewModel.NewListingPieCountCollection";

        //Ebay Accountend listing饼状图缓存
        private const string EndListingPieCountCollectionSqliteKeyValueTableKey =
            "Analysis.Listing.ListingEbayUserViewModel.EndListingPieCountCollection";
        //Ebay Account新listing数据列表缓存
        private const string NewListingTableCountCollectionSqliteKeyValueTableKey =
            "Analysis.Listing.ListingEbayUserViewModel.NewListingTableCountCollection";
        //Ebay Accountend listing数据列表缓存
        private const string EndListingTableCountCollectionSqliteKeyValueTableKey =
            "Analysis.Listing.ListingEbayUserViewModel.EndListingTableCountCollection";

        /// <summary>
        /// Created once and refilled in place by GetPieCountDataAsync through Clear and Add, so
        /// bindings see item changes without the setter running.
        /// </summary>
        private ObservableCollection<EbayListingEbayUserPieCountEntity> newListingPieCountCollection = new ObservableCollection<EbayListingEbayUserPieCountEntity>();
        public ObservableCollection<EbayListingEbayUserPieCountEntity> NewListingPieCountCollection
        {
            get
            {
                return newListingPieCountCollection;
            }
            set
            {
                newListingPieCountCollection = value;

                RaisePropertyChanged(() => NewListingPieCountCollection);
            }
        }

        private ObservableCollection<EbayListingEbayUserPieCountEntity> endListingPieCountCollection = new ObservableCollection<EbayListingEbayUserPieCountEntity>();
        public ObservableCollection<EbayListingEbayUserPieCountEntity> EndListingPieCountCollection
        {
            get
            {
                return endListingPieCountCollection;
            }
            set
            {
                endListingPieCountCollection = value;
                RaisePropertyChanged(() => EndListingPieCountCollection);
            }
        }

        /// <summary>
        /// 获取饼状图、Table数据
        /// </summary>
        public override async void InitializeAsync()
        {
            base.InitializeAsync();
            // IsBusy stays true across all four sequential loads and is cleared only after the 500
            // ms delay at the end.
            IsBusy = true;
            //获取新listing饼状图数据
            await GetPieCountDataAsync(NewListingPieCountCollection,
                NewListingPieCountCollectionSqliteKeyValueTableKey, ListingType.New);
            //获取end listing饼状图数据
            await GetPieCountDataAsync(EndListingPieCountCollection,
                EndListingPieCountCollectionSqliteKeyValueTableKey, ListingType.End);
            //获取新listing数据列表加载数据
            NewListingTableCountHeightRequest = await GetTableCountDataAsync(NewListingTableCountCollection,
                NewListingTableCountCollectionSqliteKeyValueTableKey, ListingType.New); ;
            //获取end listing数据列表加载数据
            EndListingTableCountHeightRequest = await GetTableCountDataAsync(EndListingTableCountCollection,
                EndListingTableCountCollectionSqliteKeyValueTableKey, ListingType.End);
            // The page counts as having data if any one of the four collections is nonempty; only
            // when all four are empty does NoData show.
            if (NewListingPieCountCollection.Count == 0 &&
                EndListingPieCountCollection.Count == 0 &&
                NewListingTableCountCollection.Count == 0 &&
                EndListingTableCountCollection.Count == 0)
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
        public async Task GetPieCountDataAsync(ObservableCollection<EbayListingEbayUserPieCountEntity> listingPieCountEntityCollection, string baseCacheKey, ListingType listingType)
        {
            // Exceptions are logged and swallowed so InitializeAsync continues with the next load.
            try
            {
                //获取饼状图数据
                var chartData = await CacheHelper.GetOrSetAsync(baseCacheKey + GetParamKey(),
                    async () =>
                    {
                        // The pie request covers the last three days for the given listing type.
                        // GetParamKey() does not receive that type, so the New and End calls are
                        // kept apart only by their different baseCacheKey prefixes.
                        var resultData =
                            await ListingAnalysisService.GetEbayListingEbayUserPieCount(
                                GetLastThreeDaysParam(listingType));
                        return CheckResultData(resultData);
                    },
                    DateTime.Now.AddMinutes(120),
                    false);
                // The collection is cleared only after the fetch returns; if the fetch throws, the
                // old slices remain. A null result leaves it empty.
                listingPieCountEntityCollection.Clear();
                //处理获取到的数据
                if (chartData == null)
                {
                    LoadStatus = PelvaLia.Helpers.LoadMoreStatus.StausNodata;
                    return;
                }

                // The total is used as the denominator; when it is 0, every slice gets "0%" so no
                // division by zero occurs.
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
                        // Rounds through a "0.00" string and back, so trailing zeros drop. For
                        // example, Count 1 of total 3 gives 33.333… then "33.33%", while 1 of 2
                        // gives 50.00 then 50, giving "50%".
                        numStr = double.Parse(numStr.ToString("0.00"));

                        pieModel.Percentage = numStr.ToString() + "%";
                    }
                    // Zero-count slices still receive a percentage but are not added, so the chart
                    // shows only nonzero slices.
                    if (pieModel.Count > 0)
                    {
                        listingPieCountEntityCollection.Add(pieModel);
                    }
                }

                // The default status is restored only on the success path; a null result or an
                // exception leaves the earlier status.
                LoadStatus = PelvaLia.Helpers.LoadMoreStatus.StausDefault;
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
        public async Task<double> GetTableCountDataAsync(ObservableCollection<MobileNearlyThreeDaysTableCountEntity> tableCountEntityCollection, string baseCacheKey, ListingType listingType)
        {
            // Returns the height request for the table; the value comes from HandleTableCountData
            // on success and is the fixed 250 on failure.
            try
            {
                //获取数据列表加载数据
                var tableCountData = await CacheHelper.GetOrSetAsync(baseCacheKey + GetParamKey(),
                    async () =>
                    {
                        // Table rows use the last-week request for the listing type, unlike the
                        // pie chart's three-day range.
                        var resultData = await ListingAnalysisService.GetEbayListingEbayUserCount(GetLastWeekParam(listingType));
                        return CheckResultData(resultData);
                    },
                    DateTime.Now.AddMinutes(120),
                    false);

                // Only the literal group name "Total" is localized through LocalResources; every
                // other name passes through unchanged.
                Func<string, string> getBigGroupName = groupName =>
                {
                    return groupName == "Total" ? LocalResources["Total"] : groupName;
                };
                // HandleTableCountData fills the given collection from the fetched rows, and its
                // double result becomes the table's height request.
                return HandleTableCountData(tableCountData, tableCountEntityCollection, getBigGroupName);
            }
            catch (Exception ex)
            {
                //捕获全部异常
                LoggerHelper.Current.Error(ex.ToString());
                // Fallback height used when loading fails, so the table area keeps a fixed size.
                return 250;
            }
        }
    }
}
