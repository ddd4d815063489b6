/*
 * Loads a table of sales counts by eBay site and SKU for the selected eBay accounts after a
 * permission check, caching it for two hours under a hash of the request. InitializeAsync first
 * sets NoPermission and stops if the check fails. Otherwise it builds the request, fetches through
 * CacheHelper and maps site-ID column titles to site names. Only the row named "Total" is
 * localized before the table is published, and RefreshCommand repeats the same sequence.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Newtonsoft.Json;
using PelvaLia.Helpers;
using PelvaLia.Models;
using PelvaLia.ParamModels.Analysis;
using PelvaLia.Services.Analysis;
using PelvaLia.Services.System;
using I18NPortable;
using Xamarin.Forms;

namespace PelvaLia.ViewModels.Analysis.SalesOrder.Site
{
    public class SalesOrderSiteSKUViewModel : BaseViewModel
    {
        string baseCacheKey = $"PelvaLia.ViewModels.Analysis.SalesOrder.Site.SalesOrderSiteSKUViewModel";

        private MobileGeneralTableCountListEntity mobileGeneralTableCountListEntity { get; set; }

        public MobileGeneralTableCountListEntity MobileGeneralTableCountListEntity
        {
            get => mobileGeneralTableCountListEntity;
            set
            {
                mobileGeneralTableCountListEntity = value;
                RaisePropertyChanged(() => MobileGeneralTableCountListEntity);
            }
        }

        public override async void InitializeAsync()
        {
            base.InitializeAsync();

            // This check runs before IsBusy is set, so a denied user never sees the busy state and
            // no request is sent.
            if (!PermissionService.CheckPermission())
            {
                NoPermission = true;
                return;
            }
            else
            {
                NoPermission = false;
            }

            IsBusy = true;

            try
            {
                var param = new SalesDistributionEbaySiteSKUCountParam();
                if (AppPreferences.CurrentSelectedEbayUserList != null)
                {
                    param.EbayUserKeys = AppPreferences.CurrentSelectedEbayUserList.Select(s => s.EbayUserKey).ToList();
                }

                param.TimeZone = UserInfoPreferences.TimeZone;
                // Type is fixed at 0 instead of the selected order type, so the cache key does not
                // change when that preference changes.
                param.Type = 0;
                param.StartDate = AnalysisDateHelper.BeforeYesterdayDate;
                param.EndDate = AnalysisDateHelper.TodayDate;
                var cacheParam = EncryptHelper.GetMD5(JsonConvert.SerializeObject(param));

                // On a cache miss the service result passes through CheckResultData and is kept
                // until two hours from now; a cached or returned null leads to the no-data state.
                var list = await CacheHelper.GetOrSetAsync(baseCacheKey + cacheParam, async () =>
                {
                    var resultData = await SalesOrderAnalysisService.GetSalesEbaySiteSKUCount(param);

                    return CheckResultData(resultData);
                }, DateTime.Now.AddMinutes(120));

                //列表为空
                if (list == null)
                {
                    LoadStatus = LoadMoreStatus.StausNodata;
                    return;
                }

                var ebaySiteEntityList = ConstanceHelper.GetEbaySiteEntitys();

                var listTitle = new List<string>();
                list.Title.ForEach(item =>
                {
                    // A title equal to a site's EbaySiteID as text is replaced by that site's
                    // EbaySite name; every other title becomes the localized "Total".
                    var site = ebaySiteEntityList.Where(w => w.EbaySiteID.ToString() == item).FirstOrDefault();
                    if (site != null)
                    {
                        item = site.EbaySite;
                    }
                    else
                    {
                        item = I18N.Current["Total"];
                    }

                    listTitle.Add(item);
                });

                list.Title = listTitle;

                // Only the first row named exactly "Total" is translated, and all other row names
                // stay as the service returned them.
                var totalEntity = list.Data.Where(q => q.Name == "Total").FirstOrDefault();
                if (totalEntity != null)
                {
                    totalEntity.Name = I18N.Current["Total"];
                }

                MobileGeneralTableCountListEntity = list;
            }
            catch (Exception exception)
            {
                LoggerHelper.Current.Error(exception.ToString());
            }
            finally
            {
                // Because this is in finally, the no-data return and logged exceptions also clear
                // IsBusy after the 500 ms wait.
                await Task.Delay(500);
                IsBusy = false;
            }
        }

        /// <summary>
        /// Each read creates a new Command around InitializeAsync, so a refresh repeats the
        /// permission check and the cache lookup, and within two hours it returns the cached table
        /// for unchanged parameters.
        /// </summary>
        public ICommand RefreshCommand => new Command(InitializeAsync);

    }
}
