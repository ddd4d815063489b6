/*
 * Shows a user's delivery shipping data through a view model that loads its data when the page
 * first appears, when the selected currency changes, and when the base class reports a user or
 * site change. The toolbar currency text doubles as a record of which currency the data was last
 * loaded in. A toolbar button opens a currency picker popup, and pull-to-refresh runs the view
 * model's refresh command.
 */
using FormsToolkit;
using PelvaLia.Controls;
using PelvaLia.Helpers;
using PelvaLia.ViewModels.Analysis.Delivery.User;
using Rg.Plugins.Popup.Services;
using Syncfusion.SfPullToRefresh.XForms;
using System;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PelvaLia.Views.Analysis.Delivery.User
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DeliveryUserShippingPage : CustomBaseDeliveryContentPage
    {
        #region Fields

        /// <summary>
        /// Limits the unconditional load to the first appearance; later appearances reload only if
        /// the currency differs.
        /// </summary>
        bool hasInitialize = false;
        DeliveryUserShippingViewModel viewModel;

        #endregion

        #region Constructors

        public DeliveryUserShippingPage()
        {
            InitializeComponent();
            BindingContext = viewModel = new DeliveryUserShippingViewModel();
        }

        #endregion

        #region Override Methods

        protected override void OnAppearing()
        {
            base.OnAppearing();

            if (!hasInitialize)
            {
                viewModel.InitializeAsync();

                this.toolbarItemCurrency.Text = AppPreferences.CurrentSelectedCurrency;

                hasInitialize = true;
            }
            else if (this.toolbarItemCurrency.Text != AppPreferences.CurrentSelectedCurrency)
            {
                // The preference can change while the page is hidden, e.g. toolbar "USD" against a
                // stored "EUR" sets the text and reloads.
                this.toolbarItemCurrency.Text = AppPreferences.CurrentSelectedCurrency;
                this.viewModel.InitializeAsync();
            }

            SubscribeEbayUserAndEbaySiteChange(() =>
            {
                viewModel.InitializeAsync();
            });

            SubscribeCurrencyChange();
        }

        #endregion

        #region Event Handlers

        public void SubscribeCurrencyChange()
        {
            // Removing the old handler first keeps repeated OnAppearing calls from stacking
            // handlers, so one message triggers one reload.
            MessagingService.Current.Unsubscribe<string>("CurrencyChange");
            MessagingService.Current.Subscribe<string>("CurrencyChange", (m, currencyCode) =>
            {
                this.toolbarItemCurrency.Text = currencyCode;
                viewModel.InitializeAsync();
            });
        }
        public async void OnCurrencySettingClicked(object sender, EventArgs e)
        {
            // Pushes the picker only when none is already on the popup stack, so repeated taps do
            // not open copies.
            if (PopupNavigation.Instance.PopupStack.FirstOrDefault(page => page is Views.GlobalFilter.CurrencyFilterPage) == null)
            {
                await PopupNavigation.Instance.PushAsync(new Views.GlobalFilter.CurrencyFilterPage(), false);
            }
        }
        private async void OnPullToRefreshRefreshing(object sender, EventArgs args)
        {
            this.pullToRefresh.IsRefreshing = true;
            this.viewModel.RefreshCommand.Execute(null);
            // The spinner stays for a fixed half second, however long the refresh command takes.
            await Task.Delay(500);
            this.pullToRefresh.IsRefreshing = false;
        }

        #endregion
    }
}
