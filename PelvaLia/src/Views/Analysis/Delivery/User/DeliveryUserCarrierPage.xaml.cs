/*
 * Shows a user's delivery carrier analysis through a view model that the page creates and uses as
 * its binding context. On each appearance, the page loads data the first time, and afterwards
 * reloads only when the stored currency differs from the toolbar label. It also re-registers
 * handlers so that user, site or currency changes reload the data. A toolbar click opens a
 * currency popup unless one is already open, and pull-to-refresh runs the view model's refresh
 * command.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using Syncfusion.SfPullToRefresh.XForms;
using Syncfusion.SfDataGrid.XForms;
using Rg.Plugins.Popup.Services;
using System.Linq;
using PelvaLia.Helpers;
using PelvaLia.ViewModels.Analysis.Delivery.User;
using FormsToolkit;
using PelvaLia.Views.GlobalFilter;
using PelvaLia.Controls;

namespace PelvaLia.Views.Analysis.Delivery.User
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DeliveryUserCarrierPage : CustomBaseDeliveryContentPage
    {
        private DeliveryUserCarrierViewModel viewModel;

        /// <summary>
        /// Set after the first load, so later appearances reload only on a currency mismatch.
        /// </summary>
        private bool hasInitialize = false;

        public DeliveryUserCarrierPage()
        {
            InitializeComponent();

            BindingContext = viewModel = new DeliveryUserCarrierViewModel();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            if (!hasInitialize)
            {
                // InitializeAsync is not awaited, so the toolbar text is updated while loading
                // continues.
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
            // Unsubscribing first keeps repeated OnAppearing calls from stacking duplicate
            // CurrencyChange handlers.
            MessagingService.Current.Unsubscribe<string>("CurrencyChange");
            MessagingService.Current.Subscribe<string>("CurrencyChange", (m, currencyCode) =>
            {
                toolbarItemCurrency.Text = currencyCode;
                viewModel.InitializeAsync();
            });
        }

        public async void OnCurrencySettingClicked(object sender, System.EventArgs e)
        {
            // Searching the popup stack stops repeated clicks from pushing a second currency
            // popup.
            var isCurrencyShowing = PopupNavigation.Instance.PopupStack.FirstOrDefault(page => page is CurrencyFilterPage);

            if (isCurrencyShowing != null)
                return;

            await PopupNavigation.Instance.PushAsync(new CurrencyFilterPage(), false);
        }

        private async void OnPullToRefreshRefreshing(object sender, System.EventArgs args)
        {
            pullToRefresh.IsRefreshing = true;
            viewModel.RefreshCommand.Execute(null);
            // The spinner is hidden after a fixed 500 ms delay, not when the refresh command's
            // work completes.
            await System.Threading.Tasks.Task.Delay(500);
            pullToRefresh.IsRefreshing = false;
        }
    }
}
