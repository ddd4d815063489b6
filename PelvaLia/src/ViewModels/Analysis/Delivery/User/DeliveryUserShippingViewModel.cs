/*
 * Fetches package count rows from GetSalesPackageEbayUserShippingCount for the selected eBay users
 * and presents them in a bound table with localized labels. InitializeAsync awaits the fetch and
 * sets NoData and HasData from the resulting row count, then keeps IsBusy on for another half
 * second. The request comes from GetLastWeekParam layered on GetBaseParam. The checked result is
 * cached for two hours under the base key plus an MD5 of the serialized base param. Each row is
 * adjusted in place according to its row type before being added.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using PelvaLia.Helpers;
using PelvaLia.Models;
using PelvaLia.ParamModels.Analysis;
using PelvaLia.Services.Analysis;
using Xamarin.Forms;

namespace PelvaLia.ViewModels.Analysis.Delivery.User
{
    /// <summary>
    /// VM 发货用户+物流标记数量下钻
    /// </summary>
    public class DeliveryUserShippingViewModel : BaseViewModel
    {

        ObservableCollection<MobileAnalysisSalesPackageEntity> tableCountEntityCollection = new ObservableCollection<MobileAnalysisSalesPackageEntity>();

        private const string TableCountBaseCacheKey = "Analysis.Delivery.User.DeliveryUserShippingViewModel.TableCountEntityCollection";
        public ObservableCollection<MobileAnalysisSalesPackageEntity> TableCountEntityCollection { get => tableCountEntityCollection; set { tableCountEntityCollection = value; RaisePropertyChanged(() => TableCountEntityCollection); } }

        public override async void InitializeAsync()
        {
            base.InitializeAsync();
            IsBusy = true;

            await GetTableCountDataAsync();

            //判断显示状态
            if (TableCountEntityCollection.Count == 0)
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

        public async Task GetTableCountDataAsync()
        {
            try
            {
                // Because the key is built from GetBaseParam, the start date sent to the service
                // does not affect it; users, end date, time zone and currency do.
                List<MobileAnalysisSalesPackageEntity> entities = await CacheHelper.GetOrSetAsync(
                    TableCountBaseCacheKey + GetParamKey(),
                    async () =>
                    {
                        ResultData<List<MobileAnalysisSalesPackageEntity>> data = await DeliveryService.GetSalesPackageEbayUserShippingCount(GetLastWeekParam());
                        return CheckResultData(data);
                    },
                    DateTime.Now.AddMinutes(120),
                     false);

                // Cleared first, so a null result ends with an empty table and InitializeAsync
                // then reports NoData.
                TableCountEntityCollection.Clear();
                if (entities == null)
                {
                    CanLoadMore = false;
                    LoadStatus = LoadMoreStatus.StausNodata;
                    return;
                }

                ConstanceHelper.GetEbaySiteEntitys();

                // Returns the localized text for the group name "Total" and passes any other name
                // through unchanged.
                Func<string, string> getLocalTotalResources = (string groupName) =>
                {
                    return groupName == "Total" ? LocalResources["Total"] : groupName;
                };

                foreach (MobileAnalysisSalesPackageEntity item in entities)
                {

                    // A normal row gets its display name from its group name, and its four count
                    // fields are swapped for the LocalResources entries keyed by their current
                    // values.
                    if (item.RowType == RowType.NormalRow)
                    {
                        item.Name = getLocalTotalResources(item.BigGroupName);
                        item.TodayOrderCount = LocalResources[item.TodayOrderCount];
                        item.YesterdayOrderCount = LocalResources[item.YesterdayOrderCount];
                        item.BeforeYesterdayOrderCount = LocalResources[item.BeforeYesterdayOrderCount];
                        item.SameDayLastWeekOrderCount = LocalResources[item.SameDayLastWeekOrderCount];
                    }
                    else if (item.RowType == RowType.BlankRow)
                    {
                        // Blank rows have both labels cleared but still appear in the table.
                        item.BigGroupName = "";
                        item.Name = "";
                    }
                    else
                    {
                        // Other row types drop the group label and keep Name, localizing it only
                        // when it equals "Total".
                        item.BigGroupName = "";
                        if (item.Name == "Total")
                        {
                            item.Name = LocalResources["Total"];
                        }
                    }
                    TableCountEntityCollection.Add(item);
                }

                // Set only when the loop finishes; an exception part way through leaves the table
                // partly filled and the status as it was.
                LoadStatus = LoadMoreStatus.StausDefault;

            }
            catch (Exception ex)
            {
                LoggerHelper.Current.Error(ex.ToString());
            }
        }

        /// <summary>
        /// 获取处理获取从自然日开始时间以后的条件
        /// </summary>
        /// <returns></returns>
        public SalesPackageCountParam GetBaseParam()
        {
            SalesPackageCountParam param = new SalesPackageCountParam();
            try
            {
                // EbayUserKeys is assigned only when a user selection is present.
                if (AppPreferences.CurrentSelectedEbayUserList != null)
                {
                    param.EbayUserKeys = AppPreferences.CurrentSelectedEbayUserList.Select(s => s.EbayUserKey).ToList();
                }
                param.EndDate = AnalysisDateHelper.TodayDate;
                param.TimeZone = UserInfoPreferences.TimeZone;
                param.MsCCode = AppPreferences.CurrentSelectedCurrency;
                return param;
            }
            catch (Exception ex)
            {
                // The param is returned anyway, holding only the fields set before the failure.
                LoggerHelper.Current.Error(ex.ToString());
                return param;
            }
        }
        /// <summary>
        /// 获取上周参数
        /// </summary>
        /// <returns></returns>
        public SalesPackageCountParam GetLastWeekParam()
        {
            SalesPackageCountParam param = GetBaseParam();
            // The window spans from SameDayLastWeekDate to TodayDate, the latter set in the base
            // param.
            param.StartDate = AnalysisDateHelper.SameDayLastWeekDate;
            return param;
        }
        public SalesPackageCountParam GetLastThreeDaysParam()
        {
            SalesPackageCountParam param = GetBaseParam();
            // Same base fields, starting at BeforeYesterdayDate instead of last week.
            param.StartDate = AnalysisDateHelper.BeforeYesterdayDate;
            return param;
        }

        public string GetParamKey()
        {
            return EncryptHelper.GetMD5(Newtonsoft.Json.JsonConvert.SerializeObject(GetBaseParam()));
        }

        /// <summary>
        /// Every read returns a new Command, and executing it fires InitializeAsync without
        /// awaiting it.
        /// </summary>
        public ICommand RefreshCommand => new Command(InitializeAsync);
    }
}
