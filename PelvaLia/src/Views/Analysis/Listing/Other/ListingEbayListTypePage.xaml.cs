/*
 * Builds the page the first time it appears, then keeps its view model's data in step with the
 * selected currency and eBay user and site. Every reload goes through the view model's
 * InitializeAsync. A reload can come from a currency change noticed when the page reappears, a
 * "CurrencyChange" message, the base class's user-and-site change subscription, or
 * pull-to-refresh. The currency toolbar text also records which currency the loaded data uses.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using FormsToolkit;
using PelvaLia.Controls;
using PelvaLia.Helpers;
using PelvaLia.ViewModels.Analysis.Listing.Other;
using PelvaLia.Views.GlobalFilter;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PelvaLia.Views.Analysis.Listing.Other
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ListingEbayListTypePage : CustomBaseListingContentPage
    {
        /// <summary>
        /// Set once the XAML and view model exist, so later appearances skip rebuilding them and
        /// only check for changes.
        /// </summary>
        private bool hasInitialize;

        ListingEbayListTypeViewModel viewModel;

        public ListingEbayListTypePage()
        {
        }


        protected override void OnAppearing()
        {
            base.OnAppearing();

            if (!hasInitialize)
            {
                InitializeComponent();

                BindingContext = viewModel = new ListingEbayListTypeViewModel();
                viewModel.InitializeAsync();

                toolbarItemCurrency.Text = AppPreferences.CurrentSelectedCurrency;

                hasInitialize = true;
            }
            else if (toolbarItemCurrency.Text != AppPreferences.CurrentSelectedCurrency)
            {
                // The currency changed while the page was hidden: for example, the toolbar shows
                // USD but the preference is now EUR, so the text is updated and the data reloaded.
                toolbarItemCurrency.Text = AppPreferences.CurrentSelectedCurrency;
                viewModel.InitializeAsync();
            }

            SubscribeEbayUserAndEbaySiteChange(
            () =>
            {
                viewModel.InitializeAsync();
            });

            SubscribeCurrencyChange();

        }

        public void SubscribeCurrencyChange()
        {
            // Removing any earlier subscription first means repeated OnAppearing calls leave one
            // handler rather than several that would each reload.
            MessagingService.Current.Unsubscribe<string>("CurrencyChange");
            MessagingService.Current.Subscribe<string>("CurrencyChange",
            (m, currencyCode) =>
            {
                toolbarItemCurrency.Text = currencyCode;

                viewModel.InitializeAsync();
            });
        }

        public async void OnCurrencySettingClicked(object sender, EventArgs e)
        {
            // A new filter popup is pushed only when none of the same type is already on the popup
            // stack, so repeated taps don't stack copies.
            if (PopupNavigation.Instance.PopupStack.FirstOrDefault(
            page => page is CurrencyFilterPage) == null)
            {
                await PopupNavigation.Instance.PushAsync(new CurrencyFilterPage(), false);
            }
        }

        public override async void OnEbayUserAndSiteMultiSelectSettingClicked(object sender, EventArgs e)
        {
            if (Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopupStack
                .FirstOrDefault(
                    page => page is EbayUserAndSiteMultiSelectFilterPage) == null)
            {
                await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PushAsync(new EbayUserAndSiteMultiSelectFilterPage(true, true, false, false, false, true));
            }
        }

        async void OnPullToRefreshRefreshing(object sender, EventArgs args)
        {
            pullToRefresh.IsRefreshing = true;

            viewModel.InitializeAsync();

            // The refresh indicator stays for a fixed half second rather than until the load
            // finishes.
            await Task.Delay(500);

            pullToRefresh.IsRefreshing = false;
        }
    }
}
