/*
 * Shows listing data by user and site, and builds its XAML and view model on the first OnAppearing
 * rather than in a constructor, guarded by hasInitialize. Later appearances reload only when the
 * stored currency differs from the toolbar text. Every appearance re-registers the
 * user/site-change and currency-change handlers, which reload the view model. Pull-to-refresh and
 * ReloadData call InitializeAsync directly, and the settings buttons open their filter popups only
 * if one is not already open.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using FormsToolkit;
using PelvaLia.Controls;
using PelvaLia.Helpers;
using PelvaLia.ViewModels.Analysis.Listing.User;
using PelvaLia.Views.GlobalFilter;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PelvaLia.Views.Analysis.Listing.User
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ListingUserSitePage : CustomBaseListingContentPage
    {
        bool hasInitialize;
        ListingUserSiteViewModel viewModel;

        protected override void OnAppearing()
        {
            base.OnAppearing();

            // Named elements such as toolbarItemCurrency and pullToRefresh exist only after
            // InitializeComponent runs here. The handlers below need viewModel, so this block must
            // run before they are registered.
            if (!hasInitialize)
            {
                InitializeComponent();
                BindingContext = viewModel = new ListingUserSiteViewModel();
                viewModel.InitializeAsync();
                toolbarItemCurrency.Text = AppPreferences.CurrentSelectedCurrency;
                hasInitialize = true;
            }
            else if (toolbarItemCurrency.Text != AppPreferences.CurrentSelectedCurrency)
            {
                toolbarItemCurrency.Text = AppPreferences.CurrentSelectedCurrency;
                viewModel.InitializeAsync();
            }
            
            SubscribeEbayUserAndEbaySiteChange(() =>
            {
                viewModel.InitializeAsync();
            });

            SubscribeCurrencyChange();
        }

        public void SubscribeCurrencyChange()
        {
            // Unsubscribing before subscribing keeps repeated appearances from registering the
            // handler more than once.
            MessagingService.Current.Unsubscribe<string>("CurrencyChange");
            MessagingService.Current.Subscribe<string>("CurrencyChange", (m, currencyCode) =>
            {
                toolbarItemCurrency.Text = currencyCode;

                viewModel.InitializeAsync();
            });
        }

        public async void OnCurrencySettingClicked(object sender, EventArgs e)
        {
            var existingPage = PopupNavigation.Instance.PopupStack.FirstOrDefault(page => page is CurrencyFilterPage);
            if (existingPage == null)
            {
                await PopupNavigation.Instance.PushAsync(new CurrencyFilterPage(), false);
            }
        }

        async void OnPullToRefreshRefreshing(object sender, EventArgs args)
        {
            pullToRefresh.IsRefreshing = true;
            // InitializeAsync is not awaited, so the indicator is hidden after 500 ms regardless
            // of how long the reload takes.
            viewModel.InitializeAsync();
            await Task.Delay(500);
            pullToRefresh.IsRefreshing = false;
        }

        public override async void OnEbayUserAndSiteMultiSelectSettingClicked(object sender, EventArgs e)
        {
            // This skips the push if such a popup is already on the stack, and the popup is opened
            // with animation (second argument true).
            var existingPage = PopupNavigation.Instance.PopupStack.FirstOrDefault(page => page is EbayUserAndSiteMultiSelectFilterPage);
            if (existingPage == null)
            {
                await PopupNavigation.Instance.PushAsync(new EbayUserAndSiteMultiSelectFilterPage(true, false, true, false, true, true), true);
            }
        }

        void ReloadData()
        {
            viewModel.InitializeAsync();
        }
    }
}
