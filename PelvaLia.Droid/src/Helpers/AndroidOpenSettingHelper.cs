/*
 * Sends the user to the system location-source settings screen when the GPS provider is off, and
 * does nothing when it is on, using the Context stored by VersionManagerConfig.
 */
using Android.Content;
using Android.Locations;
using Plugin.CurrentActivity;
using PelvaLia.Droid.DownloadManager;
using PelvaLia.Interfaces;

namespace PelvaLia.Droid.Helpers
{
    /// <summary>
    /// 打开系统设置帮助类
    /// </summary>
    public class AndroidOpenSettingHelper : IOpenSettingHelper
    {
        /// <summary>
        /// 打开位置信息设置
        /// </summary>
        public void OpenPlacemarkSourceSetting()
        {
            LocationManager locationManager = (LocationManager)VersionManagerConfig.Context.GetSystemService(Context.LocationService);
            // Only GPS is checked, so having network-based location on still opens the screen.
            bool gpsEnabled = locationManager.IsProviderEnabled(LocationManager.GpsProvider);
            if (!gpsEnabled)
            {
                var context = VersionManagerConfig.Context;
                context.StartActivity(new Intent(Android.Provider.Settings.ActionLocationSourceSettings));
            }
        }
    }
}
