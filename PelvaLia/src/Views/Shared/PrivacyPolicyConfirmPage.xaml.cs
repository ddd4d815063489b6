/*
 * Shows a popup asking the user to accept the privacy policy. Accepting saves the consent flag,
 * broadcasts "ConsentToPrivacyPolicy" and closes the popup. Closing pops it and quits the app. The
 * terms link opens a terms-of-service popup unless one is already on the popup stack.
 */
using FormsToolkit;
using Rg.Plugins.Popup.Services;
using PelvaLia.Helpers;
using PelvaLia.Interfaces;
using PelvaLia.Views.Account;
using System;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PelvaLia.Views.Shared
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PrivacyPolicyConfirmPage
    {
        public PrivacyPolicyConfirmPage()
        {
            InitializeComponent();
        }

        private async void OnCloseClicked(object sender, EventArgs e)
        {
            await PopupNavigation.Instance.PopAsync(true);

            //退出APP
            DependencyService.Get<IQuitAPPHelper>().QuitAPP();
        }
        private async void OnOKClicked(object sender, EventArgs e)
        {
            // The flag is saved before the message is sent, so any subscriber that reads the
            // preference already sees consent.
            AppPreferences.AgreePrivacyClause = true;

            MessagingService.Current.SendMessage("ConsentToPrivacyPolicy");

            await PopupNavigation.Instance.PopAsync(true);
        }

        private async void OnOpenTermsOfServicePageTapped(object sender, EventArgs e)
        {
            // This stack check keeps repeated taps from pushing duplicate terms pages.
            if (PopupNavigation.Instance.PopupStack.FirstOrDefault(page => page is TermsOfServicePage) == null)
            {
                await PopupNavigation.Instance.PushAsync(new TermsOfServicePage(), true);
            }
        }
    }
}
