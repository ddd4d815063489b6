/*
 * Shows a locale-specific local HTML privacy policy in a popup web view and closes the popup when
 * its close button is clicked.
 */
using System;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms.Xaml;

namespace PelvaLia.Views.Account
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class TermsOfServicePage : PopupPage
	{
		public TermsOfServicePage()
		{
			// Must run first, because it creates formsWebView, which the branches below assign to.
			InitializeComponent();
            // The locale must match these lowercase strings exactly; any other value falls through
            // to the en-us file.
            if (I18NPortable.I18N.Current.Locale == "en-us")
            {
                formsWebView.Source = "PrivacyPolicyENUS.html";
            }
            else if (I18NPortable.I18N.Current.Locale == "zh-cn")
            {
                formsWebView.Source = "PrivacyPolicyZHCN.html";
            }
            else if (I18NPortable.I18N.Current.Locale == "zh-tw")
            {
                formsWebView.Source = "PrivacyPolicyZHTW.html"; 
            }
            else
            {
                formsWebView.Source = "PrivacyPolicyENUS.html";
            }
        }

        async void OnCloseTermsOfServiceClicked(System.Object sender, System.EventArgs e)
        {
            // Removes the topmost popup, with animation.
            await PopupNavigation.Instance.PopAsync(true);
        }
	}
}
