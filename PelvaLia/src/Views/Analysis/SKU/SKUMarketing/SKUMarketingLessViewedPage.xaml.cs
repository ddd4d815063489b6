/*
 * Code-behind for a ranked listing page that defers building its layout and view model until it
 * first appears. The view model is reloaded by the base page's user/site change callback and by
 * pull-to-refresh.
 */
using PelvaLia.ViewModels.Analysis.SKU.SKUMarketing;
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PelvaLia.Views.Analysis.SKU.SKUMarketing
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SKUMarketingLessViewedPage : Controls.CustomBaseListingContentPage
    {
        bool hasInitialize;
        SKUMarketingLessViewedViewModel viewModel;
        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Later appearances skip this block, so the view model and its loaded data survive
            // switching tabs away and back.
            if (!hasInitialize)
            {
                InitializeComponent();
                BindingContext = viewModel = new SKUMarketingLessViewedViewModel();
                viewModel.InitializeAsync();
                hasInitialize = true;
            }

            SubscribeEbayUserAndEbaySiteChange(() =>
            {
                viewModel.InitializeAsync();
            });
        }
        private async void OnPullToRefreshRefreshing(object sender, EventArgs args)
        {
            pullToRefresh.IsRefreshing = true;
            viewModel.RefreshCommand.Execute(null);
            await Task.Delay(500);
            pullToRefresh.IsRefreshing = false;
        }
    }
}
