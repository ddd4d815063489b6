/*
 * Checks whether the installed Android app is current by reading its version name from the package
 * manager and comparing it with the latest version returned by
 * SystemService.GetMobileVersionAsync. Both public lookup methods go through LookupApp and store
 * the result in _app. Failures during lookup or comparison reach callers wrapped in
 * LatestVersionException.
 */
using Android.Content.PM;
using Android.Net;
using PelvaLia.Helpers.Version;
using PelvaLia.Models;
using PelvaLia.Services;

using Plugin.CurrentActivity;
using System;
using System.Net.Http;
using System.Threading.Tasks;

namespace PelvaLia.Droid.Helpers
{
    public class VersionAndroidHelper : PelvaLia.Helpers.Version.IVersionHelper
    {
        /// <summary>
        /// Overwritten by every GetLatestVersion or GetLatestVersionNumber call; no method here
        /// reads it back.
        /// </summary>
        private MobileVersion _app;

        string _packageName => Android.App.Application.Context.PackageName;

        string _versionName
        {
            get
            {
                // Flags value 0 asks for basic package info only, which is enough for VersionName.
                return Android.App.Application.Context.PackageManager.GetPackageInfo(Android.App.Application.Context.PackageName, 0).VersionName;
            }
        }

        public string InstalledVersionNumber => _versionName;

        public async Task<bool> IsUsingLatestVersion()
        {
            var latestVersion = string.Empty;
            try
            {
                latestVersion = await GetLatestVersionNumber();
                // True when the latest version is not newer than the installed one; for example,
                // latest "1.2.0" against installed "1.3" compares minor 2 with 3, giving -1, so
                // the result is true. A null or malformed string makes Parse throw.
                return System.Version.Parse(latestVersion).CompareTo(System.Version.Parse(_versionName)) <= 0;
            }
            catch (Exception ex)
            {
                // latestVersion is still empty here if the lookup itself failed.
                throw new LatestVersionException($"Error comparing current app version number with latest. " +
                    $"Version name={_versionName} and lastest version={latestVersion} .", ex);
            }
        }

        public async Task<MobileVersion> GetLatestVersion()
        {
            _app = await LookupApp();
            return _app;
        }

        public async Task<string> GetLatestVersionNumber()
        {
            _app = await LookupApp();
            return _app?.Version;
        }

        public Task OpenAppInStore()
        {
            try
            {
                return Task.FromResult(true);
            }
            catch (Exception ex)
            {
                throw new LatestVersionException($"Unable to open app in App Store.", ex);
            }
        }

        async Task<MobileVersion> LookupApp()
        {
            try
            {
                var lastestVersion = string.Empty;
                var checkResultData = await SystemService.GetMobileVersionAsync();
                // Both a success flag and non-null data are required. The exception thrown
                // otherwise is caught below and rewrapped, so callers see only
                // LatestVersionException.
                if (checkResultData.IsSuccess && checkResultData.Data != null)
                {
                    return checkResultData.Data;
                }
                else
                {
                    throw new Exception(" Failed to get latest version 。api:/Mobile/MobileVersion/Get ");
                }
            }
            catch (Exception ex)
            {
                throw new LatestVersionException($"Error looking up app details in App Store. PackageName={_packageName}.", ex);
            }
        }

        static bool CompareVersion(string currentVersion, string lastVersion)
        {
            if (currentVersion == lastVersion)
            {
                return false;
            }

            var cVersion = currentVersion.Replace(".", "");
            var lVersion = lastVersion.Replace(".", "");

            int.TryParse(cVersion, out int currentABI);
            int.TryParse(lVersion, out int lastABI);

            if (currentABI >= lastABI)
            {
                return true;
            }

            return false;
        }
    }
}
