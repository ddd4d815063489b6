/*
 * Loads the page's XAML and view model on first appearance rather than in the constructor, and
 * starts loading data. On each appearance it passes the base page a callback that reloads the same
 * view model when the eBay user or site changes. Pull-to-refresh runs the view model's refresh
 * command.
 */
using PelvaLia.ViewModels.Listing.ListingMarketing;
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PelvaLia.Views.Listing.ListingMarketing
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ListingMarketingMostViewedPage : Controls.CustomBaseListingContentPage
    {
        private bool hasInitialize;
        private ListingMarketingMostViewedViewModel viewModel;

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Guard so the first appearance builds the page once and later ones reuse it.
            if (!hasInitialize)
            {
                InitializeComponent();
                BindingContext = viewModel = new ListingMarketingMostViewedViewModel();
                viewModel.InitializeAsync();
                hasInitialize = true;
            }
            // Runs on every appearance, outside the guard.
            SubscribeEbayUserAndEbaySiteChange(() =>
            {
                viewModel.InitializeAsync();
            });
        }

        private async void OnPullToRefreshRefreshing(object sender, EventArgs args)
        {
            pullToRefresh.IsRefreshing = true;
            viewModel.RefreshCommand.Execute(null);
            // The spinner stays for a fixed 500 ms, whether or not the refresh command has
            // finished.
            await Task.Delay(500);
            pullToRefresh.IsRefreshing = false;
        }

        public ListingMarketingMostViewedPage()
        {
        }
        private void ban()
        {
            viewModel.InitializeAsync();
        }
    }
}
