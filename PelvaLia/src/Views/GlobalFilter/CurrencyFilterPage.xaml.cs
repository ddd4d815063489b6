/*
 * Shows a popup where the user picks a currency. On first appearance it creates its view model as
 * the binding context and starts loading. Tapping a currency saves its code to app preferences,
 * sends it as a "CurrencyChange" message and closes the popup.
 */
namespace PelvaLia.Views.GlobalFilter {
    
    
    [global::Xamarin.Forms.Xaml.XamlCompilationAttribute(global::Xamarin.Forms.Xaml.XamlCompilationOptions.Compile)]
    public partial class CurrencyFilterPage : global::Rg.Plugins.Popup.Pages.PopupPage {
        /// <summary>
        /// Makes OnAppearing build and load the view model only once, even if the popup appears
        /// again.
        /// </summary>
        private bool hasInitialize;
        
        private global::PelvaLia.ViewModels.GlobalFilter.CurrencyFilterViewModel viewModel;
        
        public CurrencyFilterPage() {
            this.InitializeComponent();
        }
        
        protected override void OnAppearing() {
            base.OnAppearing();
            if ((this.hasInitialize == false)) {
                this.BindingContext = this.viewModel = new PelvaLia.ViewModels.GlobalFilter.CurrencyFilterViewModel();
                this.viewModel.InitializeAsync();
                this.hasInitialize = true;
            }
        }
        
        private async void OnListViewItemTapped(object sender, Syncfusion.ListView.XForms.ItemTappedEventArgs e) {
            var data = e.ItemData as PelvaLia.Models.System.CurrencyEntity;
            // Taps on items that aren't a CurrencyEntity are ignored, and the popup stays open.
            if ((data == null)) {
                return;
            }
            PelvaLia.Helpers.AppPreferences.CurrentSelectedCurrency = data.CurrencyCode;
            FormsToolkit.MessagingService.Current.SendMessage("CurrencyChange", data.CurrencyCode);
            await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopAsync();
        }
        
        private async void OnCloseClicked(object sender, global::System.EventArgs e) {
            await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopAsync();
        }
        
        private async void OnPullToRefreshRefreshing(object sender, global::System.EventArgs e) {
            this.pullToRefresh.IsRefreshing = true;
            this.viewModel.RefreshCommand.Execute(null);
            // Execute gives no task to await, so the refresh spinner stays for a fixed 500 ms and
            // not until the refresh finishes.
            await global::System.Threading.Tasks.Task.Delay(500);
            this.pullToRefresh.IsRefreshing = false;
        }
    }
}
