/*
 * Code-behind for the SKU tab of the sales-order analysis. It follows the same lifecycle as the
 * other tabs: it creates its XAML and view model once, on the first appearance. After that it
 * calls InitializeAsync again on a pull-to-refresh, on an eBay user/site change message, on a
 * CurrencyChange message, or when it finds the stored currency differs from its toolbar label. The
 * currency toolbar button opens the shared currency filter popup, which reports the new choice
 * back through that message.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using FormsToolkit;
using PelvaLia.Controls;
using PelvaLia.Views.GlobalFilter;
using Rg.Plugins.Popup.Services;
using Syncfusion.SfPullToRefresh.XForms;

namespace PelvaLia.Views.Analysis.SalesOrder.User
{
    public partial class SalesOrderUserSKUPage : CustomBaseSalesOrderContentPage
    {
        private bool hasInitialize;
        private ViewModels.Analysis.SalesOrder.User.SalesOrderUserSKUViewModel viewModel;

        protected override void OnAppearing()
        {
            base.OnAppearing();

            // Deferred setup means the controls and view model exist only after the first
            // appearance, so every later branch relies on this flag.
            if (!hasInitialize)
            {
                InitializeComponent();
                BindingContext = viewModel = new ViewModels.Analysis.SalesOrder.User.SalesOrderUserSKUViewModel();
                viewModel.InitializeAsync();
                this.toolbarItemCurrency.Text = Helpers.AppPreferences.CurrentSelectedCurrency;
                hasInitialize = true;
            }
            else if (this.toolbarItemCurrency.Text != Helpers.AppPreferences.CurrentSelectedCurrency)
            {
                // A mismatch means the currency changed while the page was hidden; for example,
                // label USD and preference EUR updates the label to EUR and reloads.
                this.toolbarItemCurrency.Text = Helpers.AppPreferences.CurrentSelectedCurrency;
                this.viewModel.InitializeAsync();
            }

            this.SubscribeEbayUserAndEbaySiteChange(() =>
            {
                this.viewModel.InitializeAsync();
            });

            this.SubscribeCurrencyChange();
        }

        public void SubscribeCurrencyChange()
        {
            // Clearing first stops each reappearance from adding one more CurrencyChange handler.
            MessagingService.Current.Unsubscribe<string>("CurrencyChange");

            MessagingService.Current.Subscribe<string>("CurrencyChange", (m, currencyCode) =>
            {
                this.toolbarItemCurrency.Text = currencyCode;
                this.viewModel.InitializeAsync();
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
            this.pullToRefresh.IsRefreshing = true;

            this.viewModel.InitializeAsync();

            // The spinner stays up for a fixed 500 ms, not until the reload finishes.
            await Task.Delay(500);

            this.pullToRefresh.IsRefreshing = false;
        }
    }
}
