/*
 * Server lookups for system data plus the app-update check. CheckVersionOnStart runs on Android
 * only and at most once a day, showing the update popup when the installed version is not the
 * latest. GetMobileVersionAsync serves the published version through a five-minute cache entry.
 * CompareVersion decides whether one dotted version string is newer than another.
 */
using PelvaLia.Config;
using PelvaLia.Helpers;
using PelvaLia.Helpers.Version;
using PelvaLia.Models;
using PelvaLia.Views.Shared;
using Rg.Plugins.Popup.Services;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Mobile = PelvaLia;

namespace PelvaLia.Services
{
    public class SystemService
    {
        /// <summary>
        /// 获取支持外币汇率计算的货币代码
        /// </summary>
        /// <returns></returns>
        public static async Task<ResultData<List<string>>> GetAllCurrencyCCodeAsync()
        {
            return await RequestProvider.Current.PostAsync<List<string>>(APIConfig.PAAPIUrl + APIConfig.SearchCrossCurrencyExchangeRateAllCCodeUrl, true);
        }
        public static async void CheckVersionOnStart()
        {
            // Non-Android platforms return without reading or writing the timestamp.
            if (Xamarin.Forms.Device.RuntimePlatform != Device.Android)
            {
                return;
            }
            ///判断上次检测时间
            //时间是否24小时内
            DateTime lastCheckTime = await Mobile.Helpers.CacheHelper.GetAsync<DateTime>("CheckVersionLastCheckTimeCacheKey");
            // Checked at most every 24 hours: a check at 09:00 suppresses calls until 09:00 the
            // next day.
            if (DateTime.Now < lastCheckTime.AddHours(24))
            {
                return;
            }

            try
            {
                bool latestVersion = await CrossVersionHelper.Current.IsUsingLatestVersion();
                if (!latestVersion)
                {
                    // The popup is pushed only when no page of that type is already on the popup
                    // stack, so repeated checks do not stack duplicates.
                    var popupPages = PopupNavigation.Instance.PopupStack;
                    var popupPage = popupPages.FirstOrDefault(page => page is VersionUpdateConfirmNewPage);
                    if (popupPage == null)
                    {
                        await PopupNavigation.Instance.PushAsync(new VersionUpdateConfirmNewPage());
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors are logged and execution falls through, so the timestamp is still updated
                // and a failed check waits another day.
                Mobile.Helpers.LoggerHelper.Current.Error(ex.ToString());
            }

            //更新上次检测时间
            await Mobile.Helpers.CacheHelper.SetAsync("CheckVersionLastCheckTimeCacheKey", DateTime.Now, DateTime.Now.AddMinutes(43200));
        }

        public static async Task<ResultData<Models.MobileVersion>> GetMobileVersionAsync()
        {
            // The cache key is the full type name plus the method name. The loader is passed to
            // CacheHelper.GetOrSetAsync with a five-minute expiry.
            Models.MobileVersion mobileVersion = await CacheHelper.GetOrSetAsync(typeof(SystemService).FullName + "." + nameof(SystemService.GetMobileVersionAsync),
                async () =>
                {
                    ResultData<Models.MobileVersion> resultData = await RequestProvider.Current.PostAsync<Models.MobileVersion>(APIConfig.PAAPIUrl + APIConfig.GetMobileVersionUrl, false);

                    if (!resultData.IsSuccess)
                    {
                        LoggerHelper.Current.Error(resultData.Message);
                        // A failed request is logged and mapped to null, which the code below
                        // turns into IsSuccess false with null Data.
                        return null;
                    }

                    if (resultData.Data == null)
                    {
                        return null;
                    }

                    return resultData.Data;
                },
                DateTime.Now.AddMinutes(5), false);

            if (mobileVersion != null)
            {
                return new ResultData<MobileVersion>() { IsSuccess = true, Data = mobileVersion };
            }
            else
            {
                return new ResultData<MobileVersion>() { IsSuccess = false, Data = mobileVersion };
            }
        }

        /// <summary>
        /// 检测版本
        /// </summary>
        /// <param name="currentVersion">当前版本号</param>
        /// <param name="lastVersion">线上版本号</param>
        /// <returns></returns>
        public static bool CompareVersion(string currentVersion, string lastVersion)
        {
            // Returns true only when lastVersion is newer; equal strings return false at once.
            if (currentVersion == lastVersion)
            {
                return false;
            }

            //按.分段，逐段比较整数
            string[] currentParts = currentVersion.Split('.');
            string[] lastParts = lastVersion.Split('.');

            // Segments are compared left to right as integers, and missing or non-numeric segments
            // count as 0. For example, 1.2.10 against 1.2.9 compares 10 with 9 at the third
            // segment and returns false. 1.2 against 1.2.1 returns true. 1.2 against 1.2.0 runs
            // out of segments and returns false.
            for (int i = 0; i < Math.Max(currentParts.Length, lastParts.Length); i++)
            {
                int currentVersionInt = 0;
                if (i < currentParts.Length) int.TryParse(currentParts[i], out currentVersionInt);

                int lastVersionInt = 0;
                if (i < lastParts.Length) int.TryParse(lastParts[i], out lastVersionInt);

                if (lastVersionInt != currentVersionInt)
                {
                    return lastVersionInt > currentVersionInt;
                }
            }

            return false;
        }
    }
}
