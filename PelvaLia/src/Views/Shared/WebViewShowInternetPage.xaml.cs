/*
 * Shows a web address inside a popup under a title label, and its close handler removes the
 * topmost popup with animation.
 */
using System;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PelvaLia.Views.Shared
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class WebViewShowInternetPage : PopupPage
    {
        public WebViewShowInternetPage(string internetUrl, string popupPageTitle = "")
        {
            InitializeComponent();

            // Assigning a string converts it implicitly to a URL web view source, so the page
            // loads this address.
            this.internetWebView.Source = internetUrl;
            this.popupPageTitleLabel.Text = popupPageTitle;

        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            
        }

        //关闭popup page
        async void OnClosePopupPageClicked(object sender, EventArgs e)
        {
            // Passing true animates removal of the topmost popup from the popup stack.
            await PopupNavigation.Instance.PopAsync(true);
        }
    }
}
