/*
 * Shows a popup list of ShortNameEntity items; tapping one saves it to AppPreferences, sends it
 * under the caller's message key and also under "DashboardPageChange" when that key differs, then
 * closes the popup. The view model is built and loaded on first appearance, so the refresh handler
 * needs OnAppearing to have run.
 */
using System;

using Xamarin.Forms.Xaml;
using FormsToolkit;
using Rg.Plugins.Popup.Services;
using PelvaLia.ViewModels;
using PelvaLia.Helpers;
using System.Threading.Tasks;
using PelvaLia.Models;

namespace PelvaLia.Views.GlobalFilter
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class EbayUserFilterPage : Rg.Plugins.Popup.Pages.PopupPage
    {
        EbayUserFilterViewModel viewModel;
        bool hasInitialize;
        string messageKey;

        public EbayUserFilterPage(string messageKey)
        {
            InitializeComponent();
            this.messageKey = messageKey;
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // The flag keeps later reappearances from building a new view model and reloading the
            // list.
            if (!hasInitialize)
            {
                BindingContext = viewModel = new EbayUserFilterViewModel();
                // The load is not awaited, so the page can show before the list is filled.
                viewModel.InitializeAsync();
                hasInitialize = true;
            }
        }

        async void OnListViewItemTapped(object sender, Syncfusion.ListView.XForms.ItemTappedEventArgs e)
        {
            if (e.ItemData is ShortNameEntity eantity)
            {
                AppPreferences.CurrentSelectedEbayUser = eantity;
                MessagingService.Current.SendMessage<ShortNameEntity>(messageKey, eantity);
                // Skipping this when the keys match keeps the dashboard from getting the same
                // message twice.
                if (messageKey != "DashboardPageChange")
                    MessagingService.Current.SendMessage<ShortNameEntity>("DashboardPageChange", eantity);
                await PopupNavigation.Instance.PopAsync();
            }

        }

        async void OnCloseEbayUserClicked(object sender, EventArgs e)
        {
            await PopupNavigation.Instance.PopAsync();
        }

        async void OnPullToRefreshRefreshing(object sender, EventArgs e)
        {
            pullToRefresh.IsRefreshing = true;
            viewModel.RefreshCommand.Execute(null);
            // The indicator is cleared after a fixed 500 ms, whether or not the refresh has
            // finished.
            await Task.Delay(500);
            pullToRefresh.IsRefreshing = false;
        }
    }
}
