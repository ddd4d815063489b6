/*
 * Ties the Dashboard page to its view model and to app-wide messages. The constructor creates one
 * DashboardViewModel that is both the viewModel field and the BindingContext. OnAppearing starts
 * loading once, then subscribes to eBay-user and currency messages, and OnDisappearing removes
 * those subscriptions. Each message handler updates a toolbar label and asks the view model to
 * load again. Toolbar taps open a filter popup only when one of the same type is not already
 * showing.
 */
namespace PelvaLia.Views.Dashboard
{
    using System;
    using System.Linq;
    using System.Threading.Tasks;

    [global::Xamarin.Forms.Xaml.XamlCompilationAttribute(global::Xamarin.Forms.Xaml.XamlCompilationOptions.Compile)]
    public partial class DashboardPage : PelvaLia.Controls.CustomBaseContentPage
    {
        PelvaLia.ViewModels.DashboardViewModel viewModel;

        bool hasInitialize = false;

        public DashboardPage()
        {
            InitializeComponent();

            BindingContext = viewModel = new PelvaLia.ViewModels.DashboardViewModel();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // hasInitialize limits the first load and the toolbar text to the first appearance;
            // later appearances only subscribe again.
            if (!hasInitialize)
            {
                // Not awaited, so the toolbar lines below run while loading may still be in
                // progress.
                viewModel.InitializeAsync();
                toolbarItemEbayUser.Text = PelvaLia.Helpers.AppPreferences.CurrentSelectedEbayUser.ShortName;
                toolbarItemCurrency.Text = PelvaLia.Helpers.AppPreferences.CurrentSelectedCurrency;
                hasInitialize = true;
            }
            // The page subscribes on every appearance and unsubscribes in OnDisappearing, so it
            // reacts to messages only while shown. The keys and payload types must match the ones
            // in OnDisappearing.
            SubscribeDashboardPageEbayUserChange();
            SubscribeCurrencyChange();
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            FormsToolkit.MessagingService.Current.Unsubscribe<PelvaLia.Models.ShortNameEntity>("DashboardPageChange");
            FormsToolkit.MessagingService.Current.Unsubscribe<string>("CurrencyChange");
        }

        public void SubscribeDashboardPageEbayUserChange()
        {
            FormsToolkit.MessagingService.Current.Subscribe<PelvaLia.Models.ShortNameEntity>("DashboardPageChange", (m, item) =>
            {
                toolbarItemEbayUser.Text = item.ShortName;
                // Only this handler writes the new selection to AppPreferences; the currency
                // handler below only updates the toolbar and reloads.
                PelvaLia.Helpers.AppPreferences.CurrentSelectedEbayUser = item;
                viewModel.InitializeAsync();
            });
        }
        public void SubscribeCurrencyChange()
        {
            FormsToolkit.MessagingService.Current.Subscribe<string>("CurrencyChange", (m, currencyCode) =>
            {
                toolbarItemCurrency.Text = currencyCode;
                viewModel.InitializeAsync();
            });
        }
        public async void OnDashboardPageEBayUserSettingClicked(object sender, EventArgs e)
        {
            // The popup is pushed only if no EbayUserFilterPage is already on the popup stack, so
            // repeated taps do not open copies.
            if (Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopupStack.FirstOrDefault(page => page is PelvaLia.Views.GlobalFilter.EbayUserFilterPage) == null)
            {
                await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PushAsync(new PelvaLia.Views.GlobalFilter.EbayUserFilterPage("EbayUserChange"), true);
            }
        }
        public async void OnCurrencySettingClicked(object sender, EventArgs e)
        {
            if (Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopupStack.FirstOrDefault(page => page is PelvaLia.Views.GlobalFilter.CurrencyFilterPage) == null)
            {
                await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PushAsync(new PelvaLia.Views.GlobalFilter.CurrencyFilterPage(), false);
            }
        }
        async void OnPullToRefreshRefreshing(object sender, EventArgs args)
        {
            // The indicator is cleared after a fixed 500 ms, not when the work started by
            // RefreshCommand finishes.
            pullToRefresh.IsRefreshing = true;
            viewModel.RefreshCommand.Execute(null);
            await Task.Delay(500);
            pullToRefresh.IsRefreshing = false;
        }
        async void OnEbayMsgTestTapped(System.Object sender, System.EventArgs e)
        {

            await PelvaLia.Helpers.NavigationHelper.PushAsync(this.Navigation, new PelvaLia.Views.EbayMsg.EbayMsgMenuPage(), false);
        }
    }
}
namespace PelvaLia.Views.Dashboard {
    using System;
    using Xamarin.Forms;
    
    
    public partial class DashboardPage : PelvaLia.Controls.CustomBaseContentPage {
    }
}
