/*
 * Code-behind for a per-country sales page whose figures depend on the selected currency. The
 * first appearance builds the layout and view model and loads data. Later appearances reload only
 * if the stored currency differs from the toolbar text. Reloads also follow the base page's
 * user/site change callback, a "CurrencyChange" message carrying the new code, and
 * pull-to-refresh, while the toolbar button opens the currency picker popup.
 */
using PelvaLia.ViewModels.Analysis.SalesOrder.User;
using Rg.Plugins.Popup.Services;
using System;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PelvaLia.Views.Analysis.SalesOrder.User
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SalesOrderUserCountryPage : Controls.CustomBaseSalesOrderContentPage
    {
        bool hasInitialize;
        SalesOrderUserCountryViewModel viewModel;
        protected override void OnAppearing()
        {
            base.OnAppearing();
            if (!hasInitialize)
            {
                InitializeComponent();
                BindingContext = viewModel = new SalesOrderUserCountryViewModel();
                viewModel.InitializeAsync();
                toolbarItemCurrency.Text = Helpers.AppPreferences.CurrentSelectedCurrency;
                hasInitialize = true;
            }
            else if (toolbarItemCurrency.Text != Helpers.AppPreferences.CurrentSelectedCurrency)
            {
                toolbarItemCurrency.Text = Helpers.AppPreferences.CurrentSelectedCurrency;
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
            // Unsubscribing first keeps a single handler even though this runs on every
            // appearance.
            FormsToolkit.MessagingService.Current.Unsubscribe<string>("CurrencyChange");
            FormsToolkit.MessagingService.Current.Subscribe<string>("CurrencyChange", (m, currencyCode) =>
            {
                toolbarItemCurrency.Text = currencyCode;
                viewModel.InitializeAsync();
            });
        }
        public async void OnCurrencySettingClicked(object sender, EventArgs e)
        {
            // Pushes the picker only if none is already on the popup stack, so repeated taps don't
            // stack copies.
            if (Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopupStack.FirstOrDefault(page => page is GlobalFilter.CurrencyFilterPage) == null)
            {
                await PopupNavigation.Instance.PushAsync(new GlobalFilter.CurrencyFilterPage(), animate: false);
            }
        }
        private async void OnPullToRefreshRefreshing(object sender, EventArgs args)
        {
            pullToRefresh.IsRefreshing = true;
            viewModel.InitializeAsync();
            await Task.Delay(500);
            pullToRefresh.IsRefreshing = false;
        }
    }
}
