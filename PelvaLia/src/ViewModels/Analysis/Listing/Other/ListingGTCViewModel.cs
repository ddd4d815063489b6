/*
 * Fetches eBay listing GTC counts and GTC table counts for the current account, site and currency
 * selection, each through CacheHelper.GetOrSetAsync with an expiry two hours ahead. Each cache key
 * is a constant prefix plus an MD5 hash of the JSON-serialized request parameters, so a changed
 * selection maps to a different entry. RefreshCommand runs the whole load again.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using PelvaLia.Helpers;
using PelvaLia.Models;
using PelvaLia.ParamModels.Analysis;
using PelvaLia.Services.Analysis;
using Xamarin.Forms;
using Newtonsoft.Json;
using System.Linq;

namespace PelvaLia.ViewModels.Analysis.Listing.Other
{
    public class ListingGTCViewModel : BaseViewModel
    {
        private const string gtcCountBaseCacheKey = "PelvaLia.Views.Analysis.Listing.Other.ListingGTCPage.GTCCount";
        private const string gtcTableCountBaseCacheKey = "PelvaLia.Views.Analysis.Listing.Other.ListingGTCPage";
        public override async void InitializeAsync()
        {
            base.InitializeAsync();
            IsBusy = true;
            try
            {
                // The key is hashed from a parameter object whose NowTime is still unset. NowTime
                // is filled only inside the factory, so the current time does not change the key.
                string gtcCountCacheKey = EncryptHelper.GetMD5(JsonConvert.SerializeObject(GetEbayListingGTCCountParam()));
                var gtcCountResult = await CacheHelper.GetOrSetAsync(gtcCountBaseCacheKey + gtcCountCacheKey, async () =>
                {
                    var param = GetEbayListingGTCCountParam();
                    param.NowTime = DateTime.Now;
                    var data = await OnLineAnalysisService.GetEbayListingGTCCount(param);
                    return CheckResultData(data);

                }, DateTime.Now.AddMinutes(120));

                // The table key also covers MsCCode, so switching currency uses a separate cache
                // entry.
                string gtcTableCountCacheKey = EncryptHelper.GetMD5(JsonConvert.SerializeObject(GetEbayListingGTCTableCountParam()));
                var gtcTableCountResult = await CacheHelper.GetOrSetAsync(gtcTableCountBaseCacheKey + gtcTableCountCacheKey, async () =>
                {
                    var param = GetEbayListingGTCTableCountParam();
                    param.NowTime = DateTime.Now;
                    var data = await OnLineAnalysisService.GetEbayListingGTCTableCount(param);
                    return CheckResultData(data);
                }, DateTime.Now.AddMinutes(120));
            }
            catch (Exception e)
            {
                LoggerHelper.Current.Error(e.ToString());
            }
            finally
            {
                // Because this is in finally, IsBusy is cleared after the delay even when a fetch
                // throws.
                await Task.Delay(500);
                IsBusy = false;
            }
        }

        /// <summary>
        /// A null user or site selection leaves that field as the new parameter object holds it.
        /// </summary>
        public EbayListingGTCCountParam GetEbayListingGTCCountParam()
        {
            var param = new EbayListingGTCCountParam();
            if (AppPreferences.CurrentSelectedEbayUserList != null)
            {
                param.EbayUserKeys = AppPreferences.CurrentSelectedEbayUserList.Select(s => s.EbayUserKey).ToList();
            }

            if (AppPreferences.CurrentSelectedEbaySiteList != null)
            {
                param.EbaySites = AppPreferences.CurrentSelectedEbaySiteList.Select(s => s.EbaySiteID).ToList();
            }

            param.TimeZone = UserInfoPreferences.TimeZone;
            return param;
        }

        /// <summary>
        /// Builds the same filters as the count request and adds the selected currency code.
        /// </summary>
        public EbayListingGTCTableCountParam GetEbayListingGTCTableCountParam()
        {
            var param = new EbayListingGTCTableCountParam();
            if (AppPreferences.CurrentSelectedEbayUserList != null)
            {
                param.EbayUserKeys = AppPreferences.CurrentSelectedEbayUserList.Select(s => s.EbayUserKey).ToList();
            }

            if (AppPreferences.CurrentSelectedEbaySiteList != null)
            {
                param.EbaySites = AppPreferences.CurrentSelectedEbaySiteList.Select(s => s.EbaySiteID).ToList();
            }
            param.TimeZone = UserInfoPreferences.TimeZone;
            param.MsCCode = AppPreferences.CurrentSelectedCurrency;
            return param;
        }

        /// <summary>
        /// Each read returns a new Command that reruns InitializeAsync.
        /// </summary>
        public ICommand RefreshCommand => new Command(InitializeAsync);
    }
}
