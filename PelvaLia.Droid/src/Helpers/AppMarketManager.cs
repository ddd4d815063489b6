/*
 * Finds which known app markets are installed, checks whether a given package is installed, and
 * opens a package's store details page, optionally in a chosen market. All of it goes through the
 * Context stored by VersionManagerConfig.Init, and launch failures are logged rather than thrown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Content.PM;
using Android.Net;
using PelvaLia.Droid.DownloadManager;
using PelvaLia.Helpers;
using PelvaLia.Interfaces;
using PelvaLia.Models.System;

namespace PelvaLia.Droid.Helpers
{
    /// <summary>
    /// 应用市场
    /// </summary>
    public class AppMarketManager : IAppMarketManager
    {
        /// <summary>
        /// 获取手机应用市场
        /// </summary>
        /// <returns></returns>
        public List<AppMarketEntity> GetAppMarkets()
        {
            var packageManager = VersionManagerConfig.Context.PackageManager;
            // Each call rescans every installed package; the Activities flag only adds activity
            // info, which the matching below does not read.
            var packages = packageManager.GetInstalledPackages(PackageInfoFlags.Activities);
            var appMarkets = ConstanceHelper.GetListingAppMarkets();
            var results = new List<AppMarketEntity>();
            // A null package list leaves the result empty.
            if (packages != null)
            {
                var appMarketPackageNames = packages.Select(s => s.PackageName).ToList();
                // Filters the listing rather than the installed packages, so results keep listing
                // order: if only the first and third listed markets are installed, those two come
                // back in that order. Matching is exact on package name.
                results = appMarkets.Where(s => appMarketPackageNames.Contains(s.PackageName)).ToList();
            }
            return results;
        }

        /// <summary>
        /// 指定应用是否已安装
        /// </summary>
        /// <param name="packageName"></param>
        /// <returns></returns>
        public bool IsAvilible(string packageName)
        {
            var packageManager = VersionManagerConfig.Context.PackageManager;
            var packages = packageManager.GetInstalledPackages(PackageInfoFlags.Activities);
            var packageNames = new List<string>();
            if (packages != null)
            {
                foreach (PackageInfo item in packages)
                {
                    packageNames.Add(item.PackageName);
                }
            }
            // Exact, case-sensitive match against the installed package names.
            return packageNames.Contains(packageName);
        }
        /// <summary>
        /// 启动应用详情页
        /// </summary>
        /// <param name="appPackage"></param>
        /// <param name="appMarketPackage"></param>
        public void LaunchAppDetail(string appPackage, string appMarketPackage)
        {
            try
            {
                if (string.IsNullOrEmpty(appPackage))
                    return;
                var uri = Android.Net.Uri.Parse("market://details?id=" + appPackage);
                var intent = new Intent(Intent.ActionView, uri);
                if (!string.IsNullOrEmpty(appMarketPackage))
                    intent.SetPackage(appMarketPackage);
                // NewTask is needed because the stored Context need not be an activity.
                intent.AddFlags(ActivityFlags.NewTask);
                VersionManagerConfig.Context.StartActivity(intent);
            }
            catch (Exception ex)
            {
                // Failures, such as no app being able to handle the link, are logged and
                // swallowed, so the call returns normally.
                LoggerHelper.Current.Error(ex.ToString());
            }
        }

        /// <summary>
        /// 启动应用详情页
        /// </summary>
        /// <param name="appMarketPackage"></param>
        public void LaunchAppDetail(string appMarketPackage)
        {
            try
            {
                // Same as the overload above, but for this app's own package name.
                var appPackage = VersionManagerConfig.Context.PackageName;
                if (string.IsNullOrEmpty(appPackage))
                    return;
                var uri = Android.Net.Uri.Parse("market://details?id=" + appPackage);
                var intent = new Intent(Intent.ActionView, uri);
                if (!string.IsNullOrEmpty(appMarketPackage))
                    intent.SetPackage(appMarketPackage);
                intent.AddFlags(ActivityFlags.NewTask);
                VersionManagerConfig.Context.StartActivity(intent);
            }
            catch (Exception ex)
            {
                LoggerHelper.Current.Error(ex.ToString());
            }
        }
    }
}
