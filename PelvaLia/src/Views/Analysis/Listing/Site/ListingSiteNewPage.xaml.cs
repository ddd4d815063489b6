/*
 * Shows new or ended listing data for each eBay site. On its first appearance it loads the XAML,
 * binds a ListingSiteNewViewModel built from the constructor arguments and starts loading. After
 * that it reloads when the saved currency changes, when the eBay user or site filter changes, or
 * on pull-to-refresh. The currency toolbar text also records which currency the loaded data used.
 * The filter buttons open popups.
 */
using FormsToolkit;
using PelvaLia.Controls;
using PelvaLia.Helpers;
using PelvaLia.ViewModels.Analysis.Listing.Site;
using PelvaLia.Views.GlobalFilter;
using Rg.Plugins.Popup.Services;
using System;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PelvaLia.Views.Analysis.Listing.Site
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ListingSiteNewPage : CustomBaseListingContentPage
    {
        private bool hasInitialize;
        private ListingSiteNewViewModel viewModel;
        private ListingType listingType;
        private string listingChartTitle;

        /// <summary>
        /// InitializeComponent is not called here but deferred to OnAppearing, so
        /// toolbarItemCurrency and pullToRefresh stay null until the page first appears.
        /// </summary>
        public ListingSiteNewPage(ListingType listingType, string pageTitle, string listingChartTitle)
        {
            this.listingType = listingType;
            Title = pageTitle;
            this.listingChartTitle = listingChartTitle;
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // hasInitialize limits the XAML load and view model creation to the first appearance;
            // later appearances reuse them.
            if (!hasInitialize)
            {
                InitializeComponent();
                BindingContext = viewModel = new ListingSiteNewViewModel(listingType, listingChartTitle);
                viewModel.InitializeAsync();
                toolbarItemCurrency.Text = AppPreferences.CurrentSelectedCurrency;

                hasInitialize = true;
            }
            else if (toolbarItemCurrency.Text != AppPreferences.CurrentSelectedCurrency)
            {
                // If the toolbar shows "USD" but the saved preference is now "EUR", the toolbar
                // text is updated and the data is reloaded in the new currency.
                toolbarItemCurrency.Text = AppPreferences.CurrentSelectedCurrency;
                viewModel.InitializeAsync();
            }

            // This runs on every appearance; the callback reloads the view model with the current
            // filter choice.
            SubscribeEbayUserAndEbaySiteChange(() =>
            {
                viewModel.InitializeAsync();
            });
            SubscribeCurrencyChange();
        }

        public void SubscribeCurrencyChange()
        {
            // Dropping the earlier handler before subscribing keeps repeated appearances from
            // adding more reload handlers for the same message.
            MessagingService.Current.Unsubscribe<string>("CurrencyChange");
            MessagingService.Current.Subscribe<string>("CurrencyChange", (m, currencyCode) =>
            {
                toolbarItemCurrency.Text = currencyCode;
                viewModel.InitializeAsync();
            });
        }

        public async void OnCurrencySettingClicked(object sender, EventArgs e)
        {
            // The popup is pushed only if no CurrencyFilterPage is already on the popup stack, so
            // repeated taps do not stack copies; false pushes it without animation.
            if (PopupNavigation.Instance.PopupStack.FirstOrDefault(page => page is CurrencyFilterPage) == null)
            {
                await PopupNavigation.Instance.PushAsync(new CurrencyFilterPage(), false);
            }
        }

        public async override void OnEbayUserAndSiteMultiSelectSettingClicked(object sender, EventArgs e)
        {
            //Only show Ebay User & Ebay Site(Multi Select) Filter
            if (PopupNavigation.Instance.PopupStack.FirstOrDefault(page => page is EbayUserAndSiteMultiSelectFilterPage) == null)
            {
                // Uses the same duplicate check as the currency popup but pushes with animation;
                // only the fifth flag differs from the site SKU page, which passes true there.
                await PopupNavigation.Instance.PushAsync(new EbayUserAndSiteMultiSelectFilterPage(true, false, true, false, false, true), true);
            }
        }

        async void OnPullToRefreshRefreshing(object sender, EventArgs args)
        {
            pullToRefresh.IsRefreshing = true;
            // The reload is not awaited, so the indicator is cleared after a fixed 500 ms whether
            // or not loading has finished.
            viewModel.InitializeAsync();
            await Task.Delay(500);
            pullToRefresh.IsRefreshing = false;
        }

        private DataTemplate CreateChartDataMarkerTemplate()
        {
            // Each marker is a horizontal row showing the bound item's EbaySite and Percentage in
            // black, with font sizes read from resources.
            return new DataTemplate(() =>
            {
                var siteLabel = new Label
                {
                    FontSize = (double)FindResource("ChartDataMarkerNameFontSize"),
                    TextColor = Color.Black,
                    HorizontalOptions = LayoutOptions.CenterAndExpand
                };
                siteLabel.SetBinding(Label.TextProperty, "EbaySite");

                var percentageLabel = new Label
                {
                    FontSize = (double)FindResource("ChartDataMarkerPercentageFontSize"),
                    TextColor = Color.Black,
                    HorizontalOptions = LayoutOptions.CenterAndExpand
                };
                percentageLabel.SetBinding(Label.TextProperty, "Percentage");

                return new StackLayout
                {
                    Orientation = StackOrientation.Horizontal,
                    Children = { siteLabel, percentageLabel }
                };
            });
        }

        private object FindResource(string key)
        {
            // The page's own resources are searched first, then the application-wide dictionary.
            if (Resources != null && Resources.TryGetValue(key, out var value))
            {
                return value;
            }

            return Application.Current.Resources[key];
        }
    }
}
