/*
 * Drives the per-user sales order analysis screen with two datasets. One is a pie of order counts
 * per eBay user over the last three days; the other is a table comparing today, yesterday, the day
 * before and the same day last week. InitializeAsync runs the two loaders one after the other,
 * then sets NoData and HasData from whether both collections ended up empty. Both loaders build
 * requests from GetBaseParam, cache service results for two hours under a hash of the base
 * parameters, and localize or reshape rows before binding. The table's height is derived from its
 * row count.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using PelvaLia.Helpers;
using PelvaLia.Models;
using PelvaLia.Models.Analysis;
using PelvaLia.ParamModels.Analysis;
using PelvaLia.Services.Analysis;
using Xamarin.Forms;

namespace PelvaLia.ViewModels.Analysis.SalesOrder.User
{
    public class SalesOrderUserViewModel : BaseViewModel
    {
        private ObservableCollection<EbayUserPieCountEntity> ebayUserPieCountEntityCollection = new ObservableCollection<EbayUserPieCountEntity>();
        public ObservableCollection<EbayUserPieCountEntity> EbayUserPieCountEntityCollection
        {
            get => ebayUserPieCountEntityCollection; set
            {
                ebayUserPieCountEntityCollection = value;
                RaisePropertyChanged(() => EbayUserPieCountEntityCollection);
            }
        }

        private ObservableCollection<MobileNearlyThreeDaysTableCountEntity> tableCountEntityCollection = new ObservableCollection<MobileNearlyThreeDaysTableCountEntity>();
        public ObservableCollection<MobileNearlyThreeDaysTableCountEntity> TableCountEntityCollection
        {
            get => tableCountEntityCollection; set
            {
                tableCountEntityCollection = value;
                RaisePropertyChanged(() => TableCountEntityCollection);
            }
        }

        /// <summary>
        /// Starting height, used before any load and whenever the table is empty.
        /// </summary>
        private double tableCountHeightRequest = 250;
        public double TableCountHeightRequest
        {
            get => tableCountHeightRequest; set
            {
                tableCountHeightRequest = value;
                RaisePropertyChanged(() => TableCountHeightRequest);
            }
        }

        /// <summary>
        /// The two prefixes keep pie and table entries apart, even though both append the same
        /// parameter hash from GetParamKey.
        /// </summary>
        private const string PieCountBaseCacheKey = "Analysis.SalesOrder.SalesOrderEbayUserViewModel.EbaySitePieCountEntityCollection";
        private const string TableCountBaseCacheKey = "Analysis.SalesOrder.SalesOrderEbayUserViewModel.ListingCommonTableCountEntityCollection";

        public override async void InitializeAsync()
        {
            base.InitializeAsync();
            IsBusy = true;
            // The loaders run in sequence, so the LoadStatus left by the table loader replaces
            // whatever the pie loader set.
            await GetPieCountDataAsync();
            await GetTableCountDataAsync();
            // Each loader catches its own exceptions, so this check also runs after a failed load
            // and uses whatever the collections hold then.
            if (EbayUserPieCountEntityCollection.Count == 0 && TableCountEntityCollection.Count == 0)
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

        public async Task GetPieCountDataAsync()
        {
            try
            {
                var result = await CacheHelper.GetOrSetAsync(PieCountBaseCacheKey + GetParamKey(), async () =>
                {
                    var returnModel = await SalesOrderAnalysisService.GetEbaySalesOrderEbayUserPieCount(GetLastThreeDaysParam());
                    return CheckResultData(returnModel);
                }, DateTime.Now.AddMinutes(120), false);

                // The old items are cleared before the null check, so a null result leaves the pie
                // empty rather than showing earlier data.
                EbayUserPieCountEntityCollection.Clear();

                if (result == null)
                {
                    LoadStatus = LoadMoreStatus.StausNodata;
                    return;
                }

                #region Add data to EbayUserPieCountEntityCollection
                // Each percentage is a share of the sum of all counts: counts 1 and 2 give 33.33%
                // and 66.67%. Rounding to two places and parsing back drops trailing zeros, so
                // 50.00 becomes "50%".
                var totalCount = result.Sum(t => t.Count);
                var dataCountList = new ObservableCollection<EbayUserPieCountEntity>();
                foreach (var item in result)
                {
                    // A zero total would divide by zero, so every item gets "0%" instead.
                    if (totalCount == 0)
                    {
                        item.Percentage = "0%";
                    }
                    else
                    {
                        var temp = (double)item.Count / totalCount * 100;
                        temp = double.Parse(temp.ToString("0.00"));
                        item.Percentage = temp.ToString() + "%";
                    }
                    // Users with a count of zero are left out of the pie; their zero adds nothing
                    // to the total used above.
                    if (item.Count > 0)
                    {
                        dataCountList.Add(item);
                    }
                }

                // A new collection is assigned rather than filled in place, so the binding is
                // notified once through the setter.
                EbayUserPieCountEntityCollection = dataCountList;
                #endregion

                LoadStatus = LoadMoreStatus.StausDefault;
            }
            catch (System.Exception ex)
            {
                LoggerHelper.Current.Error(ex.ToString());
            }
        }

        public async Task GetTableCountDataAsync()
        {
            try
            {
                // The cache key comes from the base parameters, which leave out StartDate; the
                // start date is fixed by GetLastWeekParam.
                var resultList = await CacheHelper.GetOrSetAsync(TableCountBaseCacheKey + GetParamKey(), async () =>
                {
                    var returnModel = await SalesOrderAnalysisService.GetEbaySalesOrderEbayUserCount(GetLastWeekParam());
                    return CheckResultData(returnModel);
                }, DateTime.Now.AddMinutes(120), false);

                TableCountEntityCollection.Clear();

                // CanLoadMore is turned off only here, on the table's no-data path.
                if (resultList == null)
                {
                    CanLoadMore = false;
                    LoadStatus = LoadMoreStatus.StausNodata;
                    return;
                }

                var ebaySiteEntitys = ConstanceHelper.GetEbaySiteEntitys();

                Func<string, string> queryGroupNameFunc = (string groupName) =>
                {
                    return (groupName == "Total") ? LocalResources["Total"] : groupName;
                };

                #region Add data to TableCountEntityCollection
                foreach (var item in resultList)
                {
                    // Data rows take their label from BigGroupName and pass each day's count text
                    // through LocalResources as a lookup key.
                    if (item.RowType == RowType.DataRow)
                    {
                        item.SmallGroupName = queryGroupNameFunc(item.BigGroupName);
                        item.TodayCount = LocalResources[item.TodayCount];
                        item.YesterdayCount = LocalResources[item.YesterdayCount];
                        item.BeforeYesterdayCount = LocalResources[item.BeforeYesterdayCount];
                        item.SameDayLastWeekCount = LocalResources[item.SameDayLastWeekCount];
                    }
                    else if (item.RowType == RowType.BlankRow)
                    {
                        // Blank rows are separators, so both group labels are cleared.
                        item.BigGroupName = "";
                        item.SmallGroupName = "";
                    }
                    else
                    {
                        // Header and summary rows show their label in SmallGroupName, chosen by
                        // group: fee rows, MarkShip rows, and all others.
                        item.BigGroupName = "";
                        if (item.SmallGroupName == "Fee")
                        {
                            if (item.Name == "Total")
                            {
                                // The fee total reads as localized "Fee" followed by localized
                                // "Total"; other fee rows are flagged with IsFeeField and show
                                // their raw Name.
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
                            // MarkShip rows translate their own Name instead of the group name.
                            item.SmallGroupName = LocalResources[item.Name];
                        }
                        else
                        {
                            item.SmallGroupName = LocalResources[item.SmallGroupName];
                        }
                    }
                    TableCountEntityCollection.Add(item);
                }

                // Height is 45 per row, so 6 rows give 270; an empty table falls back to 250.
                if (TableCountEntityCollection.Count == 0)
                {
                    TableCountHeightRequest = 250;
                }
                else
                {
                    TableCountHeightRequest = (TableCountEntityCollection.Count * 45);
                }
                #endregion

                LoadStatus = LoadMoreStatus.StausDefault;
            }
            catch (System.Exception ex)
            {
                LoggerHelper.Current.Error(ex.ToString());
            }
        }

        /// <summary>
        /// Collects the filters shared by both requests: selected users and sites, today as end
        /// date, the user's time zone and the selected currency. Selections that are null stay
        /// unset. If reading preferences throws, the error is logged and the partly filled
        /// parameter object is returned.
        /// </summary>
        public EbaySalesOrderCountParam GetBaseParam()
        {
            EbaySalesOrderCountParam param = new EbaySalesOrderCountParam();

            try
            {
                if (AppPreferences.CurrentSelectedEbayUserList != null)
                {
                    param.EbayUserKeys = AppPreferences.CurrentSelectedEbayUserList.Select(s => s.EbayUserKey).ToList();
                }
                if (AppPreferences.CurrentSelectedEbaySiteList != null)
                {
                    param.EbaySites = AppPreferences.CurrentSelectedEbaySiteList.Select(s => s.EbaySiteID).ToList();
                }
                param.EndDate = AnalysisDateHelper.TodayDate;
                param.TimeZone = UserInfoPreferences.TimeZone;
                param.MsCCode = AppPreferences.CurrentSelectedCurrency;
                return param;
            }
            catch (System.Exception ex)
            {
                LoggerHelper.Current.Error(ex.ToString());
                return param;
            }
        }

        /// <summary>
        /// Starts from the same day last week, covering the range the comparison table needs.
        /// </summary>
        public EbaySalesOrderCountParam GetLastWeekParam()
        {
            var param = GetBaseParam();
            param.StartDate = AnalysisDateHelper.SameDayLastWeekDate;
            return param;
        }

        /// <summary>
        /// Starts from the day before yesterday, giving the three-day pie range.
        /// </summary>
        public EbaySalesOrderCountParam GetLastThreeDaysParam()
        {
            var param = GetBaseParam();
            param.StartDate = AnalysisDateHelper.BeforeYesterdayDate;
            return param;
        }

        /// <summary>
        /// Hashes the JSON of the base parameters with MD5 to form the cache-key suffix; it calls
        /// GetBaseParam afresh, so it reflects the preferences at the moment of the call.
        /// </summary>
        public string GetParamKey()
        {
            var paramJson = Newtonsoft.Json.JsonConvert.SerializeObject(GetBaseParam());
            return EncryptHelper.GetMD5(paramJson);
        }

        public ICommand RefreshCommand => new Command(InitializeAsync);
    }
}
