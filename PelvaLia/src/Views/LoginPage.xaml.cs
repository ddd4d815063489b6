/*
 * Runs the sign-in screen. The constructor binds a LoginViewModel, preselects the language combo
 * box from the saved preference, and shows the fingerprint icon when fingerprint login is enabled
 * and the device reports a sensor. Password login checks both fields, shows a loading popup, calls
 * IdentityService.Login, and on success hands off to IdentityService.LoginSuccess; failures become
 * a localized toast, and completed attempts are reported to analytics. Fingerprint login
 * authenticates through the fingerprint plugin and then reuses LoginSuccess with the stored user
 * ID.
 */
using System;
using Syncfusion.XForms.ComboBox;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using PelvaLia.ViewModels;
using Rg.Plugins.Popup.Services;
using Microsoft.AppCenter.Analytics;
using PelvaLia.Helpers;
using PelvaLia.Models;
using PelvaLia.Services;
using System.Collections.Generic;
using System.Linq;
using Plugin.Fingerprint;
using Plugin.Fingerprint.Abstractions;
using I18NPortable;
using Rg.Plugins.Popup.Extensions;
using PelvaLia.Models.User;

namespace PelvaLia.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LoginPage : ContentPage
    {
        LoginViewModel viewModel;

        public LoginPage()
        {
            InitializeComponent();

            // The view model is also kept in a field because the handlers below read its
            // LocalResources and call LoadLocale.
            BindingContext = viewModel = new LoginViewModel();

            //如果用戶沒有設置過當前語言，則初始化語言
            if (viewModel.CultureInfoEntityCollection != null)
            {
                // This culture name is used when no language has been saved; if no entity in the
                // collection matches, the combo box is left as it is.
                string cultureInfo = "zh-cn";

                if (!string.IsNullOrEmpty(AppPreferences.UserLanguage))
                {
                    cultureInfo = AppPreferences.UserLanguage;
                }

                // Matches on Name, the value saved to AppPreferences.UserLanguage; FirstOrDefault
                // takes the first entity if names repeat.
                var cultureInfoEntity = viewModel.CultureInfoEntityCollection.Where(q => q.Name == cultureInfo).FirstOrDefault();

                if (cultureInfoEntity != null)
                {
                    this.comboBoxLocalResources.Text = cultureInfoEntity.DisplayName;
                    this.comboBoxLocalResources.SelectedIndex = viewModel.CultureInfoEntityCollection.IndexOf(cultureInfoEntity);
                }


            }

            //設備是否支持指紋
            var hasFingerprint = CrossFingerprint.Current.IsAvailableAsync().Result;
            // Both the user setting and the device check must pass; the availability check is
            // waited on synchronously inside the constructor.
            if (AppPreferences.IsOpenFingerprintLogin && hasFingerprint)
            {
                this.openFingerprintImage.IsVisible = true;
            }

        }

        async void OnOpenTermsOfServicePageTapped(object sender, EventArgs e)
        {
            var page = new Account.TermsOfServicePage();
            await PopupNavigation.Instance.PushAsync(page);
        }

        async void OnLoginButtonClicked(object sender, EventArgs e)
        {
            string userName = this.userName.Text;
            string password = this.password.Text;

            // A null or empty field stops the attempt with a toast before any popup is shown or
            // login call is made.
            if (string.IsNullOrEmpty(userName))
            {
                ToastHelper.Current.SendToast($"{viewModel.LocalResources["PleaseEnterUsername"]}!");
                return;
            }

            if (string.IsNullOrEmpty(password))
            {
                ToastHelper.Current.SendToast($"{viewModel.LocalResources["PleaseEnterPassword"]}!");
                return;
            }

            var page = new LoadingPage();
            await Navigation.PushPopupAsync(page);

            try
            {
                var result = await IdentityService.Login(userName, password);

                var properties = new Dictionary<string, string>();

                if (result.IsSuccess)
                {
                    // Each outcome adds one entry under an empty key, so the dictionary carries a
                    // single description per attempt.
                    properties.Add("", userName + " LoginSuccess");

                    await IdentityService.LoginSuccess(userName);

                    await Navigation.RemovePopupPageAsync(page);
                }
                else
                {
                    // Only a message containing invalid_username_or_password gets the specific
                    // toast; any other failure message shows the generic system error.
                    if (result.Message.Contains("invalid_username_or_password"))
                    {
                        properties.Add("", userName + " LoginFailed");
                        await Navigation.RemovePopupPageAsync(page);
                        ToastHelper.Current.SendToast($"{viewModel.LocalResources["InvalidUsernameOrPassword"]}");
                    }
                    else
                    {
                        properties.Add("", userName + " LoginFailed");
                        await Navigation.RemovePopupPageAsync(page);
                        ToastHelper.Current.SendToast($"{viewModel.LocalResources["SystemIsAbnormal"]}");
                    }
                }

                // Reached only when the calls above complete without throwing; an exception skips
                // tracking and is logged instead.
                Analytics.TrackEvent("Login", properties);
            }
            catch (Exception ex)
            {
                await Navigation.RemovePopupPageAsync(page);
                ToastHelper.Current.SendToast($"{viewModel.LocalResources["SystemIsAbnormal"]}");
                LoggerHelper.Current.Error(ex.ToString());
            }


        }

        void OnComboBoxLocalResourcesSelectionChanged(object sender, SelectionChangingEventArgs e)
        {
            var cultureInfoEntity = e.Value as CultureInfoEntity;
            viewModel.LoadLocale(cultureInfoEntity.Name);
            // Saving the chosen Name here is what the constructor reads back on a later launch to
            // preselect the language.
            AppPreferences.UserLanguage = cultureInfoEntity.Name;
        }

        void OnOpenFingerprintTapped(object sender, EventArgs e)
        {
            OnAuthenticat();
        }


        private async void OnAuthenticat()
        {
            // Prompt texts come from I18N, so they follow the locale loaded through the combo box.
            var request = new AuthenticationRequestConfiguration(I18N.Current["FingerprintLogin"], I18N.Current["PleaseVerifyTheFingerprintForLogin"])
            {
                CancelTitle = I18N.Current["Cancel"],
                FallbackTitle = "FallbackTitle",
                AllowAlternativeAuthentication = false
            };

            var result = await CrossFingerprint.Current.AuthenticateAsync(request);
            // The result is handed on without awaiting; SetResultAsync shows and removes its own
            // popup and reports its own errors.
            SetResultAsync(result);


        }


        /// <summary>
        /// SetResultAsync
        /// </summary>
        private async void SetResultAsync(FingerprintAuthenticationResult result)
        {
            var page = new LoadingPage();
            await Navigation.PushPopupAsync(page);
            if (result.Authenticated)
            {
                try
                {
                    // Uses the user ID kept in UserInfoPreferences instead of a typed username, so
                    // this path signs in as the stored user.
                    await IdentityService.LoginSuccess(UserInfoPreferences.UserID);
                }
                catch (Exception ex)
                {
                    await Navigation.RemovePopupPageAsync(page);
                    ToastHelper.Current.SendToast($"{viewModel.LocalResources["SystemIsAbnormal"]}");
                    LoggerHelper.Current.Error(ex.ToString());
                    // Returns here because the popup has already been removed; falling through
                    // would try to remove it again.
                    return;
                }

                await Navigation.RemovePopupPageAsync(page);

            }
            else
            {
                // Any result that is not authenticated, including a cancelled prompt, removes the
                // popup and shows the failure toast.
                await Navigation.RemovePopupPageAsync(page);
                ToastHelper.Current.SendToast(I18N.Current["FingerprintVerificationFailed"]);
            }
        }

    }
}
