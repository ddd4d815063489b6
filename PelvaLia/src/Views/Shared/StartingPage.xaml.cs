/*
 * Shows the privacy-policy confirmation popup at startup and switches the app's main page to the
 * login page once a "ConsentToPrivacyPolicy" message is received.
 */
using FormsToolkit;
using Rg.Plugins.Popup.Services;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PelvaLia.Views.Shared
{
    /// <summary>
    /// Starting page.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class StartingPage : ContentPage
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="PelvaLia.Views.Shared.StartingPage"/> class.
        /// </summary>
        public StartingPage()
        {
            InitializeComponent();
            PopupNavigation.Instance.PushAsync(new PrivacyPolicyConfirmPage());
            SubscribeConsentToPrivacyPolicy();
        }

        public void SubscribeConsentToPrivacyPolicy()
        {
            // Removing any earlier handler first leaves a single subscription if this method runs
            // more than once.
            MessagingService.Current.Unsubscribe("ConsentToPrivacyPolicy");
            MessagingService.Current.Subscribe("ConsentToPrivacyPolicy", m =>
            {
                // Replacing MainPage drops this page as the root.
                Application.Current.MainPage = new LoginPage();
            });
        }

    }
}
