/*
 * Settings page that turns fingerprint login on and off through a switch, keeping the view model
 * and the stored preference in step. Turning it on checks whether fingerprint hardware is
 * available, then runs a fingerprint prompt. Turning it off opens a confirmation popup, which
 * replies through a messaging key. The page subscribes to that key while it is visible and
 * unsubscribes when it disappears, so replies are handled only while the page is showing.
 */
using FormsToolkit;
using I18NPortable;
using PelvaLia.Controls;
using PelvaLia.Helpers;
using PelvaLia.ViewModels;
using PelvaLia.Views.Shared;
using Plugin.Fingerprint;
using Plugin.Fingerprint.Abstractions;
using Rg.Plugins.Popup.Services;
using Syncfusion.XForms.Buttons;
using System;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PelvaLia.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SettingPage : CustomBaseContentPage
    {
        /// <summary>
        /// Guards the one-time setup in OnAppearing, since the constructor does not build the page.
        /// </summary>
        bool hasInitialize = false;

        public SettingViewModel viewModel { get; set; }

        public SettingPage()
        {
        }

        #region Properties

        #endregion

        #region Override

        protected override void OnAppearing()
        {
            base.OnAppearing();

            // The components and view model are created on the first appearance only, so the same
            // view model is kept when the page is shown again.
            if (!hasInitialize)
            {
                InitializeComponent();

                BindingContext = viewModel = new SettingViewModel();

                hasInitialize = true;
            }
            // Runs on every appearance because OnDisappearing removes the subscription.
            SubscribeConfirm();
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            UnSubscribeConfirm();
        }
        #endregion

        #region Private methods

        private void SubscribeConfirm()
        {
            // Gets the popup's reply: true turns fingerprint login off, and any other result puts
            // it back on, so cancelling leaves the setting enabled.
            MessagingService.Current.Subscribe<object>("SettingCloseFingerprintLoginConfirm", (m, confirmResult) =>
            {
                if ((bool)confirmResult)
                {
                    viewModel.IsOpenFingerprintLogin = false;
                    AppPreferences.IsOpenFingerprintLogin = false;
                    ToastHelper.Current.SendToast(I18N.Current["FingerprintLoginIsClosed"]);
                }
                else
                {
                    viewModel.IsOpenFingerprintLogin = true;
                    AppPreferences.IsOpenFingerprintLogin = true;
                }
            });
        }

        private void UnSubscribeConfirm()
        {
            MessagingService.Current.Unsubscribe<object>("SettingCloseFingerprintLoginConfirm");
        }

        private async void OpenAuthenticat()
        {
            try
            {
                // Alternative authentication is turned off, so only a fingerprint can pass this
                // prompt.
                var authRequestConfig = new AuthenticationRequestConfiguration(I18N.Current["PleaseVerifyFingerprint"], I18N.Current["PleaseVerifyFingerprint"])
                { CancelTitle = I18N.Current["Cancel"], FallbackTitle = "FallbackTitle", AllowAlternativeAuthentication = false };


                var authResult = await CrossFingerprint.Current.AuthenticateAsync(authRequestConfig);

                // A failed or cancelled prompt clears the flag in both the view model and the
                // preferences, so the setting does not stay half on.
                if (authResult.Authenticated == false)
                {
                    viewModel.IsOpenFingerprintLogin = false;
                    AppPreferences.IsOpenFingerprintLogin = false;
                    ToastHelper.Current.SendToast(I18N.Current["FingerprintVerificationFailed"]);
                }
                else
                {
                    AppPreferences.IsOpenFingerprintLogin = true;
                    viewModel.IsOpenFingerprintLogin = true;
                    ToastHelper.Current.SendToast(I18N.Current["FingerprintLoginEnabled"]);
                }
            }
            catch (Exception ex)
            {
                LoggerHelper.Current.Error(ex.ToString());
            }
        }

        private async void OpenFingerprintLogin()
        {
            try
            {
                var availability = await CrossFingerprint.Current.GetAvailabilityAsync(true);
                bool isAvailable = await CrossFingerprint.Current.IsAvailableAsync(false);
                // Both availability checks must pass before the prompt is shown; if either fails,
                // the setting is turned off and the user is asked to enrol a fingerprint.
                if (availability == FingerprintAvailability.Available && isAvailable == true)
                {
                    OpenAuthenticat();
                }
                else
                {
                    viewModel.IsOpenFingerprintLogin = false;
                    AppPreferences.IsOpenFingerprintLogin = false;

                    await DisplayAlert(I18N.Current["Prompt"], I18N.Current["PromptAddFingerprintToPhoneSystem"],I18N.Current["OK"]);
                }
            }
            catch (Exception ex)
            {
                LoggerHelper.Current.Error(ex.ToString());
            }

        }

        private async void CloseFingerprintLogin()
        {
            // A confirmation popup is pushed only when none is already on the stack, which stops
            // duplicate dialogs after quick repeated toggles.
            if (PopupNavigation.Instance.PopupStack.FirstOrDefault((page) => page is ConfirmPage) == null)
            {
                var popupPage = new ConfirmPage(I18N.Current["MakeSureToTurnOffFingerprintLogins"], "SettingCloseFingerprintLoginConfirm");
                await PopupNavigation.Instance.PushAsync(popupPage);

            }
        }

        #endregion

        /// <summary>
        /// The choice is based on the current view model flag: on leads to the close confirmation,
        /// off leads to the enable flow.
        /// </summary>
        private void OnFingerprintLoginStateChanging(object sender, SwitchStateChangingEventArgs e)
        {
            fingerprintSfSwitch.IsBusy = true;

            if (viewModel.IsOpenFingerprintLogin)
            {
                CloseFingerprintLogin();
            }
            else
            {
                OpenFingerprintLogin();
            }

            // Both called methods are async void and run without being awaited, so this reads the
            // flag before they finish. The switch shows its earlier state until the async flow
            // updates the view model.
            fingerprintSfSwitch.IsOn = viewModel.IsOpenFingerprintLogin;
            fingerprintSfSwitch.IsBusy = false;
        }


    }
}
