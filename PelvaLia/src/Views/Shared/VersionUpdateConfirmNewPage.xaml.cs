/*
 * Shows a popup that compares the latest published version number with the installed one and
 * starts an upgrade when the user asks. On iOS the upgrade opens the store listing. On Android it
 * opens the first app market the device reports, or, when there is none, picks a download server
 * for the APK from the user's region or from the user's own choice. The chosen APK is then
 * installed from a copy already on the device, or downloaded, and a prompt page is pushed while
 * the download runs.
 */
using I18NPortable;
using PelvaLia.Helpers;
using PelvaLia.Helpers.Version;
using PelvaLia.Interfaces;
using Rg.Plugins.Popup.Services;
using System;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PelvaLia.Views.Shared
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class VersionUpdateConfirmNewPage : Rg.Plugins.Popup.Pages.PopupPage
    {
        public VersionUpdateConfirmNewPage()
        {
            InitializeComponent();
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();

            try
            {
                // The version lookup is awaited before either label is set, so if it throws,
                // neither label gets text and the error is only logged.
                lblNewVersion.Text = I18N.Current["NewVersion"] + "：" + await CrossVersionHelper.Current.GetLatestVersionNumber();
                lblCurrentVersion.Text = I18N.Current["CurrentVersion"] + "：" + CrossVersionHelper.Current.InstalledVersionNumber;
            }
            catch (Exception ex)
            {
                LoggerHelper.Current.Error(ex.ToString());
            }
        }

        private async void OnCloseClicked(object sender, EventArgs e)
        {
            await PopupNavigation.Instance.PopAsync();
        }

        private async void OnVersionUpdateClicked(object sender, EventArgs e)
        {
            try
            {
                // Every platform other than iOS takes the Android path.
                if (Device.RuntimePlatform == Device.iOS)
                {
                    await CrossVersionHelper.Current.OpenAppInStore();
                }
                else
                {
                    // This call does not wait for a server download to finish, because
                    // UpdateFromPAServer is async void and handles its own exceptions.
                    AndroidVersionUpdate();
                }
            }
            catch (Exception ex)
            {
                LoggerHelper.Current.Error(ex.ToString());
            }
        }

        /// <summary>
        /// 安卓升级
        /// 根据设备市场管理判断是否支持应用市场
        /// </summary>
        private void AndroidVersionUpdate()
        {
            IAppMarketManager appMarketManager = DependencyService.Get<IAppMarketManager>();
            var appMarkets = appMarketManager.GetAppMarkets();

            //不支持任何应用市场
            if (appMarkets.IsNoData())
            {
                UpdateFromPAServer();
                return;
            }

            // Only the first market returned is used, and the app's detail page is opened there by
            // its package name.
            appMarketManager.LaunchAppDetail(appMarkets.FirstOrDefault().PackageName);
        }

        /// <summary>
        /// 从自有服务器进行更新
        /// </summary>
        private async void UpdateFromPAServer()
        {
            try
            {
                IPlacemarkHelper placemarkHelper = DependencyService.Get<IPlacemarkHelper>();
                var latestVersion = await CrossVersionHelper.Current.GetLatestVersion();

                // The URL stays empty if nothing below assigns it, and DownloadAPK then does
                // nothing.
                string apkDownloadUrl = "";

                var placemark = await placemarkHelper.GetUserPlacemarkAsync();
                // China maps to the China server and Overseas maps to the HK server; any other
                // region except FeatureNotEnabled makes the user choose.
                if (placemark == UserPlacemark.China)
                {
                    apkDownloadUrl = latestVersion.ChinaServerAPKDownloadUrl;
                }
                else if (placemark == UserPlacemark.Overseas)
                {
                    apkDownloadUrl = latestVersion.HKServerAPKDownloadUrl;
                }
                else if (placemark == UserPlacemark.FeatureNotEnabled)
                {
                    // The settings prompt is pushed only if one is not already on the popup stack,
                    // so repeated taps do not stack duplicates; no download starts in this case.
                    if (PopupNavigation.Instance.PopupStack.FirstOrDefault(page => page is OpenPlacemarkSettingConfirmPage) == null)
                    {
                        await PopupNavigation.Instance.PushAsync(new OpenPlacemarkSettingConfirmPage());
                    }

                    return;
                }
                else
                {
                    // The chosen button text is matched against the same localized strings; if the
                    // sheet is dismissed, neither branch matches and the URL stays empty.
                    var result = await DisplayActionSheet("", "", "",
                        new string[] { I18N.Current["UpdateVIAChinaServer"], I18N.Current["UpdateVIAHKServer"] });

                    if (result == I18N.Current["UpdateVIAChinaServer"])
                    {
                        apkDownloadUrl = latestVersion.ChinaServerAPKDownloadUrl;
                        ToastHelper.Current.DebugSendToast(I18N.Current["UpdateVIAChinaServer"], true);
                    }
                    else if (result == I18N.Current["UpdateVIAHKServer"])
                    {
                        apkDownloadUrl = latestVersion.HKServerAPKDownloadUrl;
                        ToastHelper.Current.DebugSendToast(I18N.Current["UpdateVIAHKServer"], true);
                    }
                }

                DownloadAPK(apkDownloadUrl);
            }
            catch (Exception ex)
            {
                LoggerHelper.Current.Error(ex.ToString());
            }
        }

        /// <summary>
        /// 下载APK
        /// 若已经下载过当前版本直接安装
        /// </summary>
        private async void DownloadAPK(string apkDownloadUrl)
        {
            if (string.IsNullOrEmpty(apkDownloadUrl))
            {
                return;
            }

            IVersionManager versionManager = DependencyService.Get<IVersionManager>();
            // The top popup is closed before installing or downloading.
            await PopupNavigation.Instance.PopAsync();

            // If an APK for this URL is already on the device, it is installed from the path
            // returned here and not downloaded again.
            if (versionManager.CheckCurrentVersionAPKIsDownload(apkDownloadUrl, out string currentVersionAPKPath))
            {
                versionManager.InstallApk(currentVersionAPKPath);
            }
            else
            {
                versionManager.Update(apkDownloadUrl);

                // As with the settings prompt, the download notice is pushed only when no
                // PromptPage is already open.
                if (PopupNavigation.Instance.PopupStack.FirstOrDefault(page => page is PromptPage) == null)
                {
                    await PopupNavigation.Instance.PushAsync(new PromptPage(I18N.Current["Prompt"],
                                                                            I18N.Current["DoNotExitTheProgram"],
                                                                            I18N.Current["SetItToAllowAppsFromThisSource"],
                                                                            true));
                }
            }
        }
    }
}
