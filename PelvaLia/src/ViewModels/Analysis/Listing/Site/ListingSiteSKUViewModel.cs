/*
 * Loads a table of SKU counts per site, but only if PermissionService allows it. The request is
 * the base parameter with the current listing type and a start date. The result is cached for two
 * hours under the class key plus an MD5 of the serialized request. Column titles are turned from
 * site IDs into site names, and "Total" and "Other" row names are localized. The whole entity is
 * then published through MobileGeneralTableCountListEntity. Errors are logged, and the finally
 * block always waits 500 ms and clears IsBusy, the early return on a null result included.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using PelvaLia.Helpers;
using PelvaLia.Models;
using PelvaLia.ParamModels.Analysis;
using PelvaLia.Services.Analysis;
using PelvaLia.Services.System;
using Xamarin.Forms;

namespace PelvaLia.ViewModels.Analysis.Listing.Site
{
    public class ListingSiteSKUViewModel : ListingBaseViewModel
    {
        /// <summary>
        /// Prefix of every cache key; the hash appended to it makes each distinct request its own
        /// entry.
        /// </summary>
        private string baseCacheKey = "PelvaLia.ViewModels.Analysis.Listing.Site.ListingSiteSKUViewModel";

        private MobileGeneralTableCountListEntity mobileGeneralTableCountListEntity;
        /// <summary>
        /// Replaced as a whole on each load, so the view rebinds from the setter's notification.
        /// </summary>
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
            // Returning here happens before IsBusy is set, so no busy indicator shows and nothing
            // is fetched.
            if (!PermissionService.CheckPermission())
            {
                NoPermission = true;
                return;
            }
            NoPermission = false;
            IsBusy = true;
            try
            {
                try
                {
                    var param = GetBaseParam();
                    param.Type = AppPreferences.CurrentSelectedListingType;
                    param.StartDate = AnalysisDateHelper.BeforeYesterdayDate;
                    // Any change to the request's fields, such as type or start date, changes the
                    // JSON and so its MD5, giving a separate cache entry.
                    string loadCacheKey = baseCacheKey + EncryptHelper.GetMD5(Newtonsoft.Json.JsonConvert.SerializeObject(param));
                    var resultList = await CacheHelper.GetOrSetAsync(loadCacheKey, async () =>
                     {
                         var result = await OnLineAnalysisService.GetEbayListingSKUEbaySiteCount(param);
                         return CheckResultData(result);
                     }, DateTime.Now.AddMinutes(120));
                    // The finally block below still runs on this return, so IsBusy is cleared.
                    if (resultList == null)
                    {
                        LoadStatus = LoadMoreStatus.StausNodata;
                        return;
                    }


                    var ebaySiteEntityList = ConstanceHelper.GetEbaySiteEntitys();
                    var listTitle = new List<string>();
                    // Reassigning item inside the lambda only changes the local copy, so the
                    // mapped titles are collected in listTitle and swapped in afterwards; a title
                    // with no matching site ID becomes the localized "Total".
                    resultList.Title.ForEach(item =>
                   {
                       var entity = ebaySiteEntityList.Where(w => w.EbaySiteID.ToString() == item).FirstOrDefault();
                       if (entity != null)
                       {
                           item = entity.EbaySite;
                       }
                       else
                       {
                           item = I18NPortable.I18N.Current["Total"];
                       }
                       listTitle.Add(item);
                   });
                    resultList.Title = listTitle;
                    // Matching ignores case, so "TOTAL" or "total" is replaced too; other row
                    // names are left unchanged.
                    resultList.Data.ForEach(item =>
                {
                    if (item.Name.ToLower() == "Total".ToLower())
                    {
                        item.Name = I18NPortable.I18N.Current["Total"];//把total替换掉
                    }
                    if (item.Name.ToLower() == "Other".ToLower())
                    {
                        item.Name = I18NPortable.I18N.Current["Other"];
                    }
                });
                    MobileGeneralTableCountListEntity = resultList;
                }
                catch (Exception ex)
                {
                    LoggerHelper.Current.Error(ex.ToString());
                }
            }
            finally
            {
                await Task.Delay(500);
                IsBusy = false;
            }
        }
    }
}
