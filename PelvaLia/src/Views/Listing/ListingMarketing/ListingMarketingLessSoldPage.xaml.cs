/*
 * Builds the less-sold marketing page lazily: on its first appearance it loads the XAML and a
 * ListingMarketingLessSoldViewModel, then starts that view model's load without awaiting it.
 * Pull-to-refresh runs the view model's RefreshCommand.
 */
using System;
using System.Threading.Tasks;
using PelvaLia.Controls;
using PelvaLia.ViewModels.Listing.ListingMarketing;
using Xamarin.Forms.Xaml;

namespace PelvaLia.Views.Listing.ListingMarketing
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ListingMarketingLessSoldPage : CustomBaseListingContentPage
    {
        private bool hasInitialize;
        private ListingMarketingLessSoldViewModel viewModel;

        protected override void OnAppearing()
        {
            base.OnAppearing();

            // This guard stops the view tree and view model from being rebuilt when the page
            // appears again.
            if (!this.hasInitialize)
            {
                this.InitializeComponent();

                this.BindingContext = this.viewModel = new ListingMarketingLessSoldViewModel();
                this.viewModel.InitializeAsync();

                this.hasInitialize = true;
            }

            // This runs on every appearance; the callback reloads the same view model.
            this.SubscribeEbayUserAndEbaySiteChange(() => {
                this.viewModel.InitializeAsync();
            });
        }

        private async void OnPullToRefreshRefreshing(object sender, EventArgs args)
        {
            this.pullToRefresh.IsRefreshing = true;

            this.viewModel.RefreshCommand.Execute(null);

            // The spinner clears after 500 ms, whether or not the command has finished.
            await Task.Delay(500);

            this.pullToRefresh.IsRefreshing = false;
        }

        public ListingMarketingLessSoldPage()
        {
        }
    }
}
