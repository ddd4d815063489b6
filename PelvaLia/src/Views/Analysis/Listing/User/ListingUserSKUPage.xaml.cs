/*
 * Holds the SKU breakdown page for the eBay-user listing analysis and the top-tab container that
 * groups it with the new, ended and site pages. The SKU page loads its XAML and view model on
 * first appearance and reloads on currency, filter or pull-to-refresh changes. The tabbed page
 * selects the constructor's tab each time it appears. While visible, it also switches tabs when a
 * "SharedTabbedPageChanged" message brings an index.
 */
using FormsToolkit;
using I18NPortable;
using PelvaLia.Controls;
using PelvaLia.Helpers;
using PelvaLia.ViewModels.Analysis.Listing.User;
using PelvaLia.Views.GlobalFilter;
using Rg.Plugins.Popup.Services;
using System;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PelvaLia.Views.Analysis.Listing.User
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ListingUserSKUPage : CustomBaseListingContentPage
    {
        private bool hasInitialize;
        private ListingUserSKUViewModel viewModel;

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // The handlers that use viewModel or toolbarItemCurrency depend on this block having
            // run once, since both are set only here.
            if (!hasInitialize)
            {
                InitializeComponent();
                BindingContext = viewModel = new ListingUserSKUViewModel();
                viewModel.InitializeAsync();
                toolbarItemCurrency.Text = AppPreferences.CurrentSelectedCurrency;

                hasInitialize = true;
            }
            else if (toolbarItemCurrency.Text != AppPreferences.CurrentSelectedCurrency)
            {
                // If the toolbar shows "GBP" but the saved preference is "USD", the loaded data is
                // in the old currency, so it is reloaded.
                toolbarItemCurrency.Text = AppPreferences.CurrentSelectedCurrency;
                viewModel.InitializeAsync();
            }

            // This is registered again on every appearance; the callback reloads with the current
            // filter choice.
            SubscribeEbayUserAndEbaySiteChange(() =>
            {
                viewModel.InitializeAsync();
            });
            SubscribeCurrencyChange();
        }

        public void SubscribeCurrencyChange()
        {
            // Unsubscribing first stops reload handlers from piling up across appearances.
            MessagingService.Current.Unsubscribe<string>("CurrencyChange");
            MessagingService.Current.Subscribe<string>("CurrencyChange", (m, currencyCode) =>
            {
                toolbarItemCurrency.Text = currencyCode;
                viewModel.InitializeAsync();
            });
        }

        public async void OnCurrencySettingClicked(object sender, EventArgs e)
        {
            if (PopupNavigation.Instance.PopupStack.FirstOrDefault(page => page is CurrencyFilterPage) == null)
            {
                await PopupNavigation.Instance.PushAsync(new CurrencyFilterPage(), false);
            }
        }

        async void OnPullToRefreshRefreshing(object sender, EventArgs args)
        {
            pullToRefresh.IsRefreshing = true;
            // The reload starts but is not awaited; the indicator hides after 500 ms regardless.
            viewModel.InitializeAsync();
            await Task.Delay(500);
            pullToRefresh.IsRefreshing = false;
        }

        public async override void OnEbayUserAndSiteMultiSelectSettingClicked(object sender, EventArgs e)
        {
            //Only show Ebay User & Ebay Site(Multi Select) Filter
            if (PopupNavigation.Instance.PopupStack.FirstOrDefault(page => page is EbayUserAndSiteMultiSelectFilterPage) == null)
            {
                // The first two flags are false and true here, where both site pages pass true and
                // false.
                await PopupNavigation.Instance.PushAsync(new EbayUserAndSiteMultiSelectFilterPage(false, true, true, false, true, true), true);
            }
        }
    }

    public class ListingUserTabbedPage : Naxam.Controls.Forms.TopTabbedPage
    {
        private bool hasInitialization;
        /// <summary>
        /// Index of the tab to open, in the order the children are added below: 0 new, 1 ended, 2
        /// site, 3 SKU.
        /// </summary>
        private int childrenPageIndex;

        public ListingUserTabbedPage(int childrenPageIndex)
        {
            Title = I18N.Current["EbayUser"];

            this.childrenPageIndex = childrenPageIndex;
            // Both load-more pages use one class and differ only in ListingType and the localized
            // title strings passed in.
            Children.Add(new ListingUserLoadMoreNewPage(ListingType.New, I18N.Current["NewListing"], I18N.Current["TopEbayUserNewListingInThreeDays"]) { Title = I18N.Current["NewListing"] });
            Children.Add(new ListingUserLoadMoreNewPage(ListingType.End, I18N.Current["EndedListing"], I18N.Current["TopEbayUserEndListingInThreeDays"]) { Title = I18N.Current["EndedListing"] });
            Children.Add(new ListingUserSitePage() { Title = I18N.Current["EbaySite"] });
            Children.Add(new ListingUserSKUPage() { Title = "SKU" });
            // Bar colours are set only on iOS; other platforms keep the control's own defaults.
            if (Xamarin.Forms.Device.RuntimePlatform == "iOS")
            {
                BarTextColor = Color.Black;
                BarIndicatorColor = (Color)Application.Current.Resources["NavigationText"];
                BarBackgroundColor = (Color)Color.White;
                BackgroundColor = Color.White;
            }
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            if (!hasInitialization)
            {
                hasInitialization = true;
            }

            // This runs on every appearance, so coming back to this page reselects the
            // constructor's tab; an index outside 0 to 3 fails here.
            CurrentPage = Children[childrenPageIndex];
            SubscribeVisitTabbedPageChange();
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();

            // Unsubscribing here, paired with subscribing in OnAppearing, keeps a hidden tabbed
            // page from reacting to tab-change messages.
            UnSubscribeVisitTabbedPageChange();
        }

        public void SubscribeVisitTabbedPageChange()
        {
            MessagingService.Current.Subscribe<int>("SharedTabbedPageChanged", (m, index) =>
            {
                // An index at or past the tab count is ignored; with four tabs, 4 leaves the
                // current tab unchanged.
                if (index < Children.Count)
                {
                    CurrentPage = Children[index];
                }
            });
        }

        public void UnSubscribeVisitTabbedPageChange()
        {
            MessagingService.Current.Unsubscribe<int>("SharedTabbedPageChanged");
        }
    }
}
