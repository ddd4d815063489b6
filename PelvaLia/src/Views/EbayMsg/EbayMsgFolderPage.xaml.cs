/*
 * Shows a popup listing folders for one message and moves that message into whichever folder is
 * tapped. The view model is built from the message, loads folders on appearing and on
 * pull-to-refresh, and does the move after the popup closes.
 */
using System;
using System.Threading.Tasks;
using PelvaLia.Models;
using PelvaLia.ViewModels;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using Syncfusion.ListView.XForms;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PelvaLia.Views.EbayMsg
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class EbayMsgFolderPage : PopupPage
    {
        private EbayMsgFolderViewModel viewModel;

        public EbayMsgFolderPage(EbayMsgCustomEntity ebayMsg)
        {
            InitializeComponent();
            BindingContext = viewModel = new EbayMsgFolderViewModel(ebayMsg);
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            viewModel.InitializeAsync();
        }

        private async void OnListViewItemTapped(object sender, Syncfusion.ListView.XForms.ItemTappedEventArgs e)
        {
            if (!(e.ItemData is EbayMsgPAFolderCustomEntity ebayMsgFolderCustomEntity))
            {
                return;
            }
            // The popup is closed before the move is awaited, so the move finishes after this page
            // leaves the popup stack.
            await PopupNavigation.Instance.PopAsync(true);
            await viewModel.MoveEbayMsg(ebayMsgFolderCustomEntity);
        }

        async void OnCloseEbayUserClicked(object sender, EventArgs e)
        {
            await PopupNavigation.Instance.PopAsync(true);
        }

        async void PullToRefreshRefreshing(object sender, EventArgs e)
        {
            pullToRefresh.IsRefreshing = true;
            viewModel.InitializeAsync();
            // The reload is not awaited, so the spinner runs a fixed one second rather than until
            // loading ends.
            await Task.Delay(1000);
            pullToRefresh.IsRefreshing = false;
        }
    }
}
