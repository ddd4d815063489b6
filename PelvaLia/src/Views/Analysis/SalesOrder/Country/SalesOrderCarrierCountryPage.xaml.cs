/*
 * Shows the carrier-by-country sales-order tab. The XAML and its view model are built on the first
 * appearance, and the view model is reloaded whenever the currency or the eBay user or site
 * changes. The currency toolbar item's text also records which currency the data was last loaded
 * for, so OnAppearing can spot a change made while the page was hidden. Currency messages and
 * pull-to-refresh both start InitializeAsync without awaiting it.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using FormsToolkit;
using PelvaLia.Controls;
using PelvaLia.Helpers;
using PelvaLia.ViewModels.Analysis.Listing.Country;
using PelvaLia.Views.GlobalFilter;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PelvaLia.Views.Analysis.SalesOrder.Country
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SalesOrderCarrierCountryPage : CustomBaseSalesOrderContentPage
    {
        private bool hasInitialize = false;
        SalesOrderCarrierCountryViewModel viewModel;

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // XAML fields such as toolbarItemCurrency and pullToRefresh exist only after
            // InitializeComponent, so the first appearance builds them and the flag stops later
            // appearances from rebuilding them.
            if (!hasInitialize)
            {
                InitializeComponent();

                BindingContext = viewModel = new SalesOrderCarrierCountryViewModel();
                viewModel.InitializeAsync();

                toolbarItemCurrency.Text = AppPreferences.CurrentSelectedCurrency;
                hasInitialize = true;
            }
            else if (toolbarItemCurrency.Text != AppPreferences.CurrentSelectedCurrency)
            {
                // For example, data loaded for USD and EUR then picked elsewhere: the label reads
                // USD, which differs from EUR, so the label is updated and the data reloaded.
                toolbarItemCurrency.Text = AppPreferences.CurrentSelectedCurrency;
                viewModel.InitializeAsync();
            }

            SubscribeEbayUserAndEbaySiteChange(() => viewModel.InitializeAsync());
            SubscribeCurrencyChange();
        }

        public void SubscribeCurrencyChange()
        {
            // OnAppearing calls this on every appearance, so the previous handler is removed first
            // to keep handlers from stacking.
            MessagingService.Current.Unsubscribe<string>(Constants.MessageKeys.CurrencyChange);
            MessagingService.Current.Subscribe<string>(Constants.MessageKeys.CurrencyChange, (m, currencyCode) =>
            {
                toolbarItemCurrency.Text = currencyCode;
                viewModel.InitializeAsync();
            });
        }

        public async void OnCurrencySettingClicked(object sender, EventArgs e)
        {
            var alreadyOpen = PopupNavigation.Instance
                                        .PopupStack
                                        .FirstOrDefault(page => page is CurrencyFilterPage);
            // Repeated taps find the open currency popup on the stack and push nothing.
            if (alreadyOpen == null)
            {
                await PopupNavigation.Instance.PushAsync(new CurrencyFilterPage(), false);
            }
        }

        async void OnPullToRefreshRefreshing(object sender, EventArgs args)
        {
            pullToRefresh.IsRefreshing = true;
            viewModel.InitializeAsync();
            // The spinner shows for a fixed 500 ms, since InitializeAsync is not awaited.
            await Task.Delay(500);
            pullToRefresh.IsRefreshing = false;
        }
    }
}
