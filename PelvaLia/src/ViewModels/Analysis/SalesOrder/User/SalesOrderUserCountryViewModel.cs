/*
 * Loads a table of sales counts from SalesOrderAnalysisService.GetSalesEbayUserCountryCount. The
 * request covers the selected eBay accounts and sites, the user's time zone, the selected order
 * type, and a range from the day before yesterday to today. It is serialized and hashed into a
 * cache key, and the call goes through CacheHelper with a two-hour expiry. Each row name is
 * replaced by its localized text before the result is assigned to the bound property.
 */
using I18NPortable;
using PelvaLia.Helpers;
using PelvaLia.Models;
using PelvaLia.ParamModels.Analysis;
using PelvaLia.Services.Analysis;
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace PelvaLia.ViewModels.Analysis.SalesOrder.User
{
    public class SalesOrderUserCountryViewModel : BaseViewModel
    {

        /// <summary>
        /// Prefix joined to the MD5 of the request, so each combination of filters and dates is
        /// cached separately.
        /// </summary>
        string baseCacheKey = "PelvaLia.ViewModels.Analysis.SalesOrder.User.SalesOrderUserCountryViewModel";

        /// <summary>
        ///销售订单绑定数据实体
        /// </summary>
        private MobileGeneralTableCountListEntity mobileGeneralTableCountListEntity;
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
        public override async void InitializeAsync()
        {
            base.InitializeAsync();
            try
            {
                IsBusy = true;
                var param = new SalesDistributionEbayUserSKUCountParam();
                //帐号
                if (AppPreferences.CurrentSelectedEbayUserList != null)
                {
                    param.EbayUserKeys = AppPreferences.CurrentSelectedEbayUserList.Select(s => s.EbayUserKey).ToList();
                }
                //siteID
                if (AppPreferences.CurrentSelectedEbaySiteList != null)
                {
                    param.EbaySites = AppPreferences.CurrentSelectedEbaySiteList.Select(s => s.EbaySiteID).ToList();
                }
                param.TimeZone = UserInfoPreferences.TimeZone;
                param.Type = AppPreferences.CurrentSelectedSalesOrderParamType;
                // Both dates are read from AnalysisDateHelper at each load and become part of the
                // hashed key.
                param.StartDate = AnalysisDateHelper.BeforeYesterdayDate;
                param.EndDate = AnalysisDateHelper.TodayDate;                               

                var key = EncryptHelper.GetMD5(Newtonsoft.Json.JsonConvert.SerializeObject(param));

                var dataInfo = await CacheHelper.GetOrSetAsync(baseCacheKey + key,async () =>
                {
                    var result = await SalesOrderAnalysisService.GetSalesEbayUserCountryCount(param);
                    return CheckResultData(result);
                    
                }, DateTime.Now.AddMinutes(120),false);

                // On null only LoadStatus changes, and the previously bound entity stays in place.
                if (dataInfo == null)
                {
                    LoadStatus = LoadMoreStatus.StausNodata;
                    return;
                }

                // Each name is looked up as an I18N key and overwritten with the translation. A
                // null Data list throws here, and the catch logs the exception.
                dataInfo.Data.ForEach(item => {

                    item.Name = I18N.Current[item.Name];

                }); 

                // Assigning through the property raises the change notice that makes the view
                // redraw the table.
                this.MobileGeneralTableCountListEntity = dataInfo;
            }
            catch (Exception ex)
            {
                LoggerHelper.Current.Error(ex.ToString());
            }
            finally
            {
                // IsBusy clears half a second after the load finishes, even after an error.
                await Task.Delay(500);
                IsBusy = false;
            }
        }

        /// <summary>
        /// A new Command wrapping InitializeAsync is created on every read.
        /// </summary>
        public ICommand RefreshCommand => new Command(InitializeAsync);
    }
}
