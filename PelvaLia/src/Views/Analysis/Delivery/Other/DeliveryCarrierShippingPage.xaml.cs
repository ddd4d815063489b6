/*
 * Loads the view model's data when the page first appears and reloads it when the toolbar currency
 * label differs from the saved preference, when the callback given to the base subscription runs,
 * or when a "CurrencyChange" message arrives. The toolbar label records which currency the data
 * was last loaded for. A toolbar click opens the currency filter popup, and pull-to-refresh runs
 * the refresh command.
 */
using System;
using System.Linq;
using System.Threading.Tasks;

using Rg.Plugins.Popup.Services;
using FormsToolkit;

using PelvaLia.ViewModels.Analysis.Delivery.Other;
using PelvaLia.Views.GlobalFilter;
using PelvaLia.Helpers;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PelvaLia.Views.Analysis.Delivery.Other
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DeliveryCarrierShippingPage : PelvaLia.Controls.CustomBaseDeliveryContentPage
    {
        /// <summary>
        /// The first appearance always loads; later appearances reload only on a currency mismatch.
        /// </summary>
        bool hasInitialize = false;
        DeliveryCarrierShippingViewModel viewModel = null;

        public DeliveryCarrierShippingPage()
        {
            InitializeComponent();
            BindingContext = viewModel = new DeliveryCarrierShippingViewModel();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            if (!hasInitialize)
            {
                viewModel.InitializeAsync();
                toolbarItemCurrency.Text = AppPreferences.CurrentSelectedCurrency;

                hasInitialize = true;
            }
            else if (toolbarItemCurrency.Text != AppPreferences.CurrentSelectedCurrency)
            {
                // A mismatch means the preference changed while the page was hidden, for example
                // label "USD" against preference "EUR".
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
            // Unsubscribing first stops repeated appearances from stacking handlers, so one
            // message causes one reload.
            MessagingService.Current.Unsubscribe<string>("CurrencyChange");
            MessagingService.Current.Subscribe<string>("CurrencyChange", (m, currencyCode) =>
            {
                toolbarItemCurrency.Text = currencyCode;
                viewModel.InitializeAsync();
            });
        }

        public async void OnCurrencySettingClicked(object sender, EventArgs e)
        {
            // Skips the push when a CurrencyFilterPage is already on the popup stack, so repeated
            // taps open only one.
            var checkIsAlreadyinPageStack = PopupNavigation.Instance.PopupStack.FirstOrDefault(page => page is CurrencyFilterPage);
            if (checkIsAlreadyinPageStack == null)
                await PopupNavigation.Instance.PushAsync(new CurrencyFilterPage(), false);
        }

        async void OnPullToRefreshRefreshing(object sender, EventArgs args)
        {
            pullToRefresh.IsRefreshing = true;
            viewModel.RefreshCommand.Execute(null);

            // The spinner clears after a fixed half second, not when the refresh command finishes.
            await Task.Delay(500);
            pullToRefresh.IsRefreshing = false;
        }
    }
}
