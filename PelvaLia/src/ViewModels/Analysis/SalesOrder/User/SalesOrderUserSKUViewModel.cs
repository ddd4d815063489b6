/*
 * Loads a per-user SKU count table for the selected eBay users and sites, covering the day before
 * yesterday through today, but only when the permission check passes. The request parameters are
 * serialized to JSON and hashed with MD5, so each distinct selection gets its own cache entry.
 * That entry is reused for two hours before the service is called again. The returned table is
 * exposed through MobileGeneralTableCountListEntity, with its "Total" row relabelled in the
 * current language.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using I18NPortable;
using PelvaLia.Helpers;
using PelvaLia.Models;
using PelvaLia.ParamModels.Analysis;
using PelvaLia.Services.Analysis;
using PelvaLia.Services.System;
using Xamarin.Forms;

namespace PelvaLia.ViewModels.Analysis.SalesOrder.User
{
    public class SalesOrderUserSKUViewModel : BaseViewModel
    {
        private MobileGeneralTableCountListEntity mobileGeneralTableCountListEntity;

        public MobileGeneralTableCountListEntity MobileGeneralTableCountListEntity
        {
            get => mobileGeneralTableCountListEntity; set
            {
                mobileGeneralTableCountListEntity = value;
                RaisePropertyChanged(() => MobileGeneralTableCountListEntity);
            }
        }

        /// <summary>
        /// Cache key prefix; the parameter hash is appended so this view model's entries stay apart
        /// from those of other view models.
        /// </summary>
        private string baseCacheKey = typeof(SalesOrderUserSKUViewModel).ToString();

        public override async void InitializeAsync()
        {
            base.InitializeAsync();

            // Without permission the method returns before IsBusy is set, so no busy indicator is
            // shown and nothing is fetched.
            if (!PermissionService.CheckPermission())
            {
                this.NoPermission = true;
                return;
            }

            this.NoPermission = false;
            IsBusy = true;
            try
            {
                var param = new SalesDistributionEbayUserSKUCountParam();
                // When no users or sites are selected these lists stay unset, and that unset state
                // is part of the serialized key.
                if (AppPreferences.CurrentSelectedEbayUserList != null)
                {
                    param.EbayUserKeys = AppPreferences.CurrentSelectedEbayUserList.Select(s => s.EbayUserKey).ToList();
                }
                if (AppPreferences.CurrentSelectedEbaySiteList != null)
                {
                    param.EbaySites = AppPreferences.CurrentSelectedEbaySiteList.Select(s => s.EbaySiteID).ToList();
                }
                param.TimeZone = UserInfoPreferences.TimeZone;
                param.Type = AppPreferences.CurrentSelectedSalesOrderParamType;
                param.StartDate = AnalysisDateHelper.BeforeYesterdayDate;
                param.EndDate = AnalysisDateHelper.TodayDate;

                var paramKey = EncryptHelper.GetMD5(Newtonsoft.Json.JsonConvert.SerializeObject(param));

                var resultObj = await CacheHelper.GetOrSetAsync(baseCacheKey + paramKey, async () =>
                {
                    var returnModel = await SalesOrderAnalysisService.GetSalesEbayUserSKUCount(param);
                    return CheckResultData(returnModel);
                }, DateTime.Now.AddMinutes(120), false);

                // A null result leaves the previously bound table in place and only switches the
                // status to no data.
                if (resultObj == null)
                {
                    LoadStatus = LoadMoreStatus.StausNodata;
                    return;
                }

                var lastItem = resultObj.Data.Where(q => q.Name == "Total").FirstOrDefault();
                if (lastItem != null)
                {
                    lastItem.Name = I18N.Current["Total"];
                }

                MobileGeneralTableCountListEntity = resultObj;
            }
            catch (System.Exception ex)
            {
                LoggerHelper.Current.Error(ex.ToString());
            }
            finally
            {
                // The half-second delay keeps the busy indicator visible briefly; it runs after
                // success, after an exception and on the no-data return alike.
                await Task.Delay(500);
                IsBusy = false;
            }
        }

        public ICommand RefreshCommand => new Command(InitializeAsync);
    }
}
