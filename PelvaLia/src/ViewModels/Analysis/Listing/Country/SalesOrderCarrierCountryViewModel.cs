/*
 * Loads the sales-order count per carrier country for the current filters and publishes it for
 * binding. The request is built from the selected eBay accounts and sites, the user time zone and
 * a date range. The result is read through CacheHelper under a fixed prefix plus an MD5 of the
 * serialized request, with a 120-minute expiry argument. Row names are then replaced by their I18N
 * translations. RefreshCommand reruns the same load.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using I18NPortable;
using Newtonsoft.Json;
using PelvaLia.Helpers;
using PelvaLia.Models;
using PelvaLia.ParamModels.Analysis;
using PelvaLia.Services.Analysis;
using Xamarin.Forms;

namespace PelvaLia.ViewModels.Analysis.Listing.Country
{
    /// <summary>
    /// SalesOrder订单物流国家列表viewmodel
    /// </summary>
    public class SalesOrderCarrierCountryViewModel:BaseViewModel
    {
        /// <summary>
        /// Prefix of the cache key; the MD5 of the request JSON is appended so each distinct filter
        /// combination gets its own entry.
        /// </summary>
        private string baseCacheKey = "PelvaLia.ViewModels.Analysis.Listing.Country.SalesOrderCarrierCountryViewModel";

        private PelvaLia.Models.MobileGeneralTableCountListEntity mobileGeneralTableCountListEntity;
        public MobileGeneralTableCountListEntity MobileGeneralTableCountListEntity
        {
            get
            {
                return mobileGeneralTableCountListEntity;
            }
            set
            {
                mobileGeneralTableCountListEntity = value;
                RaisePropertyChanged(() => MobileGeneralTableCountListEntity);
            }
        }

        /// <summary>
        /// 加载ViewModel数据
        /// </summary>
        public override async void InitializeAsync()
        {
            base.InitializeAsync();
            IsBusy = true;
            try
            {

                //构造参数
                var param = new SalesDistributionCarrierServiceCountryCountParam();
                // When no accounts or sites are selected, the matching request list is left unset
                // rather than emptied.
                if (AppPreferences.CurrentSelectedEbayUserList != null)
                {
                    param.EbayUserKeys = AppPreferences.CurrentSelectedEbayUserList.Select(s => s.EbayUserKey).ToList();
                }

                if (AppPreferences.CurrentSelectedEbaySiteList != null)
                {
                    param.EbaySites = AppPreferences.CurrentSelectedEbaySiteList.Select(s => s.EbaySiteID).ToList();
                }
                param.TimeZone = UserInfoPreferences.TimeZone;
                param.StartDate = AnalysisDateHelper.BeforeYesterdayDate;
                param.EndDate = AnalysisDateHelper.TodayDate;
                // Hashing the serialized request means equal field values share one cache entry,
                // while any change to accounts, sites, time zone or dates gives a new key.
                var json = JsonConvert.SerializeObject(param);
                var md5 = EncryptHelper.GetMD5(json);
                // The factory calls the service and passes the response through CheckResultData;
                // whatever it returns is what gets stored under the key.
                var tableCountData = await CacheHelper.GetOrSetAsync(baseCacheKey+ md5,
                    async () =>
                    {
                        var resultData =
                            await SalesOrderAnalysisService.GetSalesCarrierServiceCountryCount(param);
                        return CheckResultData(resultData);
                    },
                    DateTime.Now.AddMinutes(120),
                    false);

                //处理获取到的数据
                if (tableCountData == null)
                {
                    // A null result sets the no-data status and keeps the previous table; the
                    // finally block still clears IsBusy.
                    LoadStatus = PelvaLia.Helpers.LoadMoreStatus.StausNodata;
                    return;
                }
                tableCountData.Data.ForEach(item =>
                {
                    // Each row's Name is used as the lookup key and overwritten in place with its
                    // translation.
                    item.Name = I18N.Current[item.Name];
                });
                MobileGeneralTableCountListEntity = tableCountData;
            }
            catch (Exception ex)
            {
                //捕获全部异常
                LoggerHelper.Current.Error(ex.ToString());
            }
            finally
            {
                // IsBusy is cleared only after a further 500 ms, on both the success and the
                // failure path.
                await Task.Delay(500);
                IsBusy = false;
            }
        }

        /// <summary>
        /// 刷新command
        /// </summary>
        public ICommand RefreshCommand { get { return new Command(InitializeAsync); } }
    }
}
