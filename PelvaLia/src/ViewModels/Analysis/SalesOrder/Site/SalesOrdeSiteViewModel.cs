/*
 * Backs an analysis page that shows eBay sales orders per site as a pie chart and as a table of
 * recent days. InitializeAsync sets IsBusy, then loads the pie data, then the table data, one
 * after the other. It then sets NoData/HasData from whether both bound collections ended up empty.
 * Each loader fetches through CacheHelper.GetOrSetAsync with a 120-minute expiry. The cache key is
 * a fixed prefix plus an MD5 of the serialized base request, so changing the selected users,
 * sites, currency, time zone or end date gives a different cache entry. Both loaders log
 * exceptions instead of rethrowing them.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Newtonsoft.Json;
using PelvaLia.Helpers;
using PelvaLia.Models;
using PelvaLia.ParamModels.Analysis;
using PelvaLia.Services.Analysis;
using Xamarin.Forms;

namespace PelvaLia.ViewModels.Analysis.SalesOrder.Site
{
    public class SalesOrdeSiteViewModel : BaseViewModel
    {
        /// <summary>
        /// Key prefixes that keep pie and table results apart in the cache. GetParamKey is appended
        /// to each, so the two share a suffix even though their requests use different start dates.
        /// </summary>
        const string PieCountBaseCacheKey = "Analysis.SalesOrder.SalesOrderEbaySiteViewModel.EbaySitePieCountEntityCollection";
        const string TableCountBaseCacheKey = "Analysis.SalesOrder.SalesOrderEbaySiteViewModel.ListingCommonTableCountEntityCollection";

        private ObservableCollection<EbaySitePieCountEntity> ebaySitePieCountEntityCollection { get; set; } = new ObservableCollection<EbaySitePieCountEntity>();

        private ObservableCollection<MobileNearlyThreeDaysTableCountEntity> tableCountEntityCollection { get; set; } = new ObservableCollection<MobileNearlyThreeDaysTableCountEntity>();


        /// <summary>
        /// Fallback height for the table view, used again when the table has no rows.
        /// </summary>
        private double tableCountHeightRequest = 250;

        public ObservableCollection<EbaySitePieCountEntity> EbaySitePieCountEntityCollection
        {
            get => ebaySitePieCountEntityCollection;

            set
            {
                ebaySitePieCountEntityCollection = value;
                RaisePropertyChanged(() => EbaySitePieCountEntityCollection);
            }
        }

        public ObservableCollection<MobileNearlyThreeDaysTableCountEntity> TableCountEntityCollection
        {
            get => tableCountEntityCollection;

            set
            {
                tableCountEntityCollection = value;
                RaisePropertyChanged(() => TableCountEntityCollection);
            }
        }

        public double TableCountHeightRequest
        {
            get => tableCountHeightRequest;

            set
            {
                tableCountHeightRequest = value;
                RaisePropertyChanged(() => TableCountHeightRequest);
            }
        }

        /// <summary>
        /// Because this is async void, callers cannot await it. Each loader sets LoadStatus, so the
        /// table loader's status overwrites the one set by the pie loader.
        /// </summary>
        public override async void InitializeAsync()
        {
            base.InitializeAsync();

            IsBusy = true;
            await GetPieCountDataAsync();

            await GetTableCountDataAsync();

            // The pie collection only keeps items with Count > 0, so a result whose counts are all
            // zero is treated as empty here.
            if (EbaySitePieCountEntityCollection.Count == 0 && TableCountEntityCollection.Count == 0)
            {
                NoData = true;
                HasData = false;
            }
            else
            {
                NoData = false;
                HasData = true;
            }

            //停留显示
            await Task.Delay(500);


            IsBusy = false;
        }

        /// <summary>
        /// 获取饼状图需要的数据
        /// </summary>
        /// <returns></returns>
        public async Task GetPieCountDataAsync()
        {
            try
            {
                // The factory runs only when the cache has no entry for this key. Its result comes
                // from CheckResultData, and a null result is handled just below.
                var list = await CacheHelper.GetOrSetAsync(PieCountBaseCacheKey + GetParamKey(),
                    async () =>
                    {
                        var resultData = await SalesOrderAnalysisService.GetEbaySalesOrderEbaySitePieCount(GetLastThreeDaysParam());

                        return CheckResultData(resultData);
                    }, DateTime.Now.AddMinutes(120));

                // Cleared before the null check, so a null result leaves the chart empty instead
                // of showing stale data.
                EbaySitePieCountEntityCollection.Clear();

                //列表为空
                if (list == null)
                {
                    LoadStatus = LoadMoreStatus.StausNodata;
                    return;
                }

                var tempCollection = new ObservableCollection<EbaySitePieCountEntity>();

                //计算百分比
                var sum = list.Sum(t => t.Count);

                var ebaySiteEntityList = ConstanceHelper.GetEbaySiteEntitys();
                foreach (var item in list)
                {
                    // A site ID with no match in the constant site list leaves EbaySite null.
                    var site = ebaySiteEntityList.Where(w => w.EbaySiteID == item.EbaySiteID).FirstOrDefault();
                    item.EbaySite = site?.EbaySite;
                    if (sum == 0)
                    {
                        item.Percentage = "0%";
                    }
                    else
                    {
                        // Rounds to two decimals and then round-trips through double.Parse, which
                        // drops trailing zeros. For example, 1 of 3 gives 33.3333, then "33.33",
                        // then "33.33%". 1 of 2 gives 50, then "50.00", then "50%".
                        item.Percentage = double.Parse(((double)item.Count / (double)sum * 100).ToString("0.00")).ToString() + "%";
                    }

                    //纺成饼状图也只显示大于0的
                    if (item.Count > 0)
                    {
                        tempCollection.Add(item);
                    }
                }

                // Assigning a new collection raises one property change for the whole chart
                // instead of one per added item.
                EbaySitePieCountEntityCollection = tempCollection;

                LoadStatus = LoadMoreStatus.StausDefault;
            }
            catch (Exception exception)
            {
                LoggerHelper.Current.Error(exception.ToString());
            }
        }

        /// <summary>
        /// 获取近期数据
        /// </summary>
        /// <returns></returns>
        public async Task GetTableCountDataAsync()
        {
            try
            {
                var list = await CacheHelper.GetOrSetAsync(TableCountBaseCacheKey + GetParamKey(), async () =>
                {
                    var resultData = await SalesOrderAnalysisService.GetEbaySalesOrderEbaySiteCount(GetLastWeekParam());

                    return CheckResultData(resultData);
                }, DateTime.Now.AddMinutes(120));

                // Unlike the pie loader, this one clears and refills the existing collection, so
                // the bound table gets per-item change notifications.
                TableCountEntityCollection.Clear();

                //列表为空
                if (list == null)
                {
                    // CanLoadMore is turned off only on this null path.
                    CanLoadMore = false;
                    LoadStatus = LoadMoreStatus.StausNodata;
                    return;
                }

                //过滤数据
                var ebaySiteEntityList = ConstanceHelper.GetEbaySiteEntitys();

                // Here a group name holds a site ID as text. It maps to that site's name, or to
                // the localized "Total" label, or to an empty string for anything else.
                Func<string, string> getEbaySiteValue = groupName =>
                {
                    var site = ebaySiteEntityList.Where(w => w.EbaySiteID.ToString() == groupName).FirstOrDefault();
                    if (site == null)
                    {
                        if (groupName == "Total")
                        {
                            return LocalResources["Total"];
                        }

                        return "";
                    }

                    return site.EbaySite;
                };

                foreach (var item in list)
                {
                    // On normal rows, each count field is replaced by the LocalResources lookup of
                    // its current text.
                    if (item.RowType == RowType.NormalRow)
                    {
                        item.SmallGroupName = getEbaySiteValue(item.BigGroupName);
                        item.TodayCount = LocalResources[item.TodayCount];
                        item.YesterdayCount = LocalResources[item.YesterdayCount];
                        item.BeforeYesterdayCount = LocalResources[item.BeforeYesterdayCount];
                        item.SameDayLastWeekCount = LocalResources[item.SameDayLastWeekCount];
                    }
                    else if (item.RowType == RowType.BlankRow)
                    {
                        // Blank rows are kept as spacers, with both group labels cleared.
                        item.BigGroupName = "";
                        item.SmallGroupName = "";
                    }
                    else
                    {
                        // Every other row type loses its big group label, and its small group
                        // label is rewritten according to the category.
                        item.BigGroupName = "";

                        if (item.SmallGroupName == "Fee")
                        {
                            // Only the Fee total row gets a localized label. The individual fee
                            // rows are flagged with IsFeeField and show their raw Name.
                            if (item.Name == "Total")
                            {
                                item.SmallGroupName = LocalResources[item.SmallGroupName] + LocalResources["Total"];
                            }
                            else
                            {
                                item.IsFeeField = true;
                                item.SmallGroupName = item.Name;
                            }
                        }
                        else if (item.SmallGroupName == "MarkShip")
                        {
                            // MarkShip rows are labelled by localizing Name rather than the group
                            // name.
                            item.SmallGroupName = LocalResources[item.Name];
                        }
                        else
                        {
                            item.SmallGroupName = LocalResources[item.SmallGroupName];
                        }
                    }

                    TableCountEntityCollection.Add(item);
                }

                if (TableCountEntityCollection.Count == 0)
                {
                    TableCountHeightRequest = 250;
                }
                else
                {
                    // Each row gets 45 units of height. For example, 8 rows give 360.
                    TableCountHeightRequest = TableCountEntityCollection.Count * 45;
                }

                LoadStatus = LoadMoreStatus.StausDefault;
            }
            catch (Exception exception)
            {
                LoggerHelper.Current.Error(exception.ToString());
            }
        }

        /// <summary>
        /// 获取请求参数
        /// </summary>
        /// <returns></returns>
        public EbaySalesOrderCountParam GetBaseParam()
        {
            // StartDate is never set here. GetLastWeekParam and GetLastThreeDaysParam add it, and
            // GetParamKey hashes this object without it.
            var eaySalesListingCountParam = new EbaySalesOrderCountParam();

            try
            {
                // The user and site filters are only included when a selection list exists.
                // Otherwise they are left at their defaults.
                if (AppPreferences.CurrentSelectedEbayUserList != null)
                {
                    eaySalesListingCountParam.EbayUserKeys = AppPreferences.CurrentSelectedEbayUserList
                        .Select(s => s.EbayUserKey).ToList();
                }

                if (AppPreferences.CurrentSelectedEbaySiteList != null)
                {
                    eaySalesListingCountParam.EbaySites = AppPreferences.CurrentSelectedEbaySiteList
                        .Select(s => s.EbaySiteID).ToList();
                }

                eaySalesListingCountParam.EndDate = AnalysisDateHelper.TodayDate;
                eaySalesListingCountParam.TimeZone = UserInfoPreferences.TimeZone;
                eaySalesListingCountParam.MsCCode = AppPreferences.CurrentSelectedCurrency;

                return eaySalesListingCountParam;
            }
            catch (Exception exception)
            {
                // On failure, the parameter object is returned with whatever fields were already
                // filled in.
                LoggerHelper.Current.Error(exception.ToString());
                return eaySalesListingCountParam;
            }
        }

        /// <summary>
        /// 获取最近一周的数据
        /// </summary>
        /// <returns></returns>
        public EbaySalesOrderCountParam GetLastWeekParam()
        {
            var param = GetBaseParam();
            // The table request covers from the same day last week up to today.
            param.StartDate = AnalysisDateHelper.SameDayLastWeekDate;
            return param;
        }

        /// <summary>
        /// 获取固定三天的数据
        /// </summary>
        /// <returns></returns>
        public EbaySalesOrderCountParam GetLastThreeDaysParam()
        {
            var param = GetBaseParam();
            // The pie request covers from the day before yesterday up to today.
            param.StartDate = AnalysisDateHelper.BeforeYesterdayDate;
            return param;
        }

        /// <summary>
        /// 获取某个接口不过时间的缓存KEY
        /// </summary>
        /// <returns></returns>
        public string GetParamKey()
        {
            // Hashes a freshly built base parameter, not the request actually sent. The key
            // therefore tracks the user, site, currency, time zone and end date, but not the start
            // date.
            return EncryptHelper.GetMD5(JsonConvert.SerializeObject(GetBaseParam()));
        }

        /// <summary>
        /// A new Command is created on every read. Running it repeats the full initialization,
        /// which can return cached data for up to 120 minutes.
        /// </summary>
        public ICommand RefreshCommand => new Command(InitializeAsync);
    }
}
