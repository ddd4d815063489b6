/*
 * Shows a fingerprint login screen that starts biometric authentication when the page is
 * constructed and again each time the user taps to retry. Each attempt builds a localized request,
 * awaits the platform fingerprint prompt, and passes the result to a handler. The handler shows a
 * loading popup, then either replaces the app's main page on success or shows a toast and resets
 * the prompt text on failure, and finally removes the popup.
 */
using System;
using I18NPortable;
using PelvaLia.Controls;
using PelvaLia.Helpers;
using Plugin.Fingerprint;
using Plugin.Fingerprint.Abstractions;
using Rg.Plugins.Popup.Extensions;
using Xamarin.Forms;

namespace PelvaLia.Views
{
	public partial class FingerprintPage : ContentPage
	{
		public FingerprintPage()
		{
			InitializeComponent();

            OnAuthenticat();

            lblUserID.Text = UserInfoPreferences.UserID;
            lblFingerprintResult.Text = I18N.Current["ClickToFingerprintLogin"];
		}

        async void OnAuthenticat()
        {
            var request = new AuthenticationRequestConfiguration(I18N.Current["FingerprintLogin"], I18N.Current["PleaseVerifyTheFingerprintForLogin"])
            {
                CancelTitle = I18N.Current["Cancel"],
                FallbackTitle = "FallbackTitle",
                AllowAlternativeAuthentication = true,
            };

            var result = await CrossFingerprint.Current.AuthenticateAsync(request);
            SetResultAsync(result);
        }

        async void SetResultAsync(FingerprintAuthenticationResult result) 
        {
            LoadingPage loadingPage = new LoadingPage();
            await Navigation.PushPopupAsync(loadingPage);

            if (result.Authenticated == true)
            {
                lblFingerprintResult.Text = $"{I18N.Current["FingerprintVerificationSuccessful"]}";

                // Replacing MainPage swaps the whole navigation root, so this page is no longer on
                // screen after a successful check.
                Application.Current.MainPage = new CustomNavigationPage(new MainPage());
            }
            else
            {
                ToastHelper.Current.SendToast("指纹验证失败！");
                lblFingerprintResult.Text = I18N.Current["ClickToFingerprintLogin"];
            }

            // Both branches reach this line, so the loading popup pushed above is removed whether
            // or not authentication succeeded.
            await Navigation.RemovePopupPageAsync(loadingPage);
        }

        void OnOpenFingerprintTapped(System.Object sender, System.EventArgs e)
        {
            OnAuthenticat();
        }

    }
}
