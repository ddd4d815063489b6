/*
 * Shows the eBay messages for one menu catalog, bound to an EbayMsgListViewModel built from the
 * menu entity. On first appearance it loads the list, starts loading menu, tag and folder data,
 * and subscribes to delete and update messages from MessagingService, which then act on the same
 * view model's collection. Tapping an item opens a detail page with the current search state.
 * Swipes record the swiped row index on the view model. Pull-to-refresh reloads the list, and the
 * user-change callback registered on each appearance reloads both the list and the other data.
 */
using FormsToolkit;
using I18NPortable;
using PelvaLia.Models;
using PelvaLia.Controls;
using PelvaLia.Helpers;
using PelvaLia.Views.GlobalFilter;
using PelvaLia.ViewModels;
using Rg.Plugins.Popup.Services;
using Syncfusion.ListView.XForms;
using System;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PelvaLia.Views.EbayMsg
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class EbayMsgListPage : CustomBaseContentPage
    {
        private EbayMsgMenuEntity pageEbayMsgMenuEntity;
        private EbayMsgListViewModel viewModel;
        /// <summary>
        /// Guards the list load and the message subscriptions so they run only on the first
        /// OnAppearing, not each time the page comes back into view.
        /// </summary>
        private bool hasInitialize;

        public EbayMsgListPage(EbayMsgMenuEntity ebayMsgMenuEntity)
        {
            InitializeComponent();
            pageEbayMsgMenuEntity = ebayMsgMenuEntity;
            toolbarItemEbayUser.Text = AppPreferences.CurrentSelectedEbayUser.ShortName;
            BindingContext = viewModel = new EbayMsgListViewModel(ebayMsgMenuEntity);
            // The menu name is trimmed here, while the parameterless constructor uses the
            // localized Inbox name as is.
            Title = ebayMsgMenuEntity.MenuName.Trim();
        }

        /// <summary>
        /// Used when no menu entry is given, so the page defaults to the Inbox catalog.
        /// </summary>
        public EbayMsgListPage()
        {
            InitializeComponent();
            EbayMsgMenuEntity ebayMsgMenuEntity = new EbayMsgMenuEntity();
            ebayMsgMenuEntity.CataLog = EbayMsgCataLog.Inbox;
            ebayMsgMenuEntity.MenuName = I18N.Current["Inbox"];
            toolbarItemEbayUser.Text = AppPreferences.CurrentSelectedEbayUser.ShortName;
            BindingContext = viewModel = new EbayMsgListViewModel(ebayMsgMenuEntity);
            Title = ebayMsgMenuEntity.MenuName;
        }

        protected async override void OnAppearing()
        {
            base.OnAppearing();

            // make sure an EbayMsgMenuPage is in the navigation stack, if not insert it before this page
            if (this.Navigation.NavigationStack.FirstOrDefault(p => p is EbayMsgMenuPage) == null)
                this.Navigation.InsertPageBefore(new EbayMsgMenuPage(), this);

            if (!hasInitialize)
            {
                hasInitialize = true;

                // The list load is not awaited, so LoadOtherData starts while it is still running.
                viewModel.InitializeAsync();
                LoadOtherData();

                SubscribeEbayMsgDeleteConfirm();
                SubscribeEbayMsgUpdateConfirm();
            }
            // Unlike the subscriptions above, this runs on every appearance, so the toolbar user
            // name and the reload callback are set again each time.
            SubscribeEbayUserChange(toolbarItemEbayUser, async () =>
            {
                viewModel.InitializeAsync();
                await LoadOtherData();
            });
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
        }

        public async Task LoadOtherData()
        {
            // Waits 100 ms, then creates fresh menu, tag and folder view models and starts their
            // initialization without awaiting it; the page keeps no reference to them.
            await Task.Delay(100);

            var ebayMsgMenuViewModel = new EbayMsgMenuViewModel();
            ebayMsgMenuViewModel.InitializeAsync();

            var ebayMsgTagViewModel = new EbayMsgTagViewModel();
            ebayMsgTagViewModel.InitializeAsync();

            var ebayMsgFolderViewModel = new EbayMsgFolderViewModel();
            ebayMsgFolderViewModel.InitializeAsync();
        }

        private void SubscribeEbayMsgDeleteConfirm()
        {
            // Unsubscribing the key first means a repeated call leaves a single handler instead of
            // stacking duplicates.
            MessagingService.Current.Unsubscribe<object>("EbayMsgListDeleteConfirm");
            MessagingService.Current.Subscribe<object>("EbayMsgListDeleteConfirm", (m, ebayMsgCustomEntityObject) =>
            {
                if (ebayMsgCustomEntityObject != null)
                {
                    // The payload is used directly if it is a list entity; a full
                    // EbayMsgCustomEntity is matched to the list by EbayMsgKey. If neither
                    // matches, null reaches DeleteEbayMsg.
                    EbayMsgCustomSimpleEntity ebayMsgCustomEntity = ebayMsgCustomEntityObject as EbayMsgCustomSimpleEntity
                        ?? viewModel.EbayMsgCustomCollection.FirstOrDefault(p => p.EbayMsgKey == (ebayMsgCustomEntityObject as EbayMsgCustomEntity)?.EbayMsgKey);
                    viewModel.DeleteEbayMsg(ebayMsgCustomEntity);
                }
            });
        }

        private void SubscribeEbayMsgUpdateConfirm()
        {
            MessagingService.Current.Unsubscribe<object>("EbayMsgListUpdateConfirm");
            MessagingService.Current.Subscribe<object>("EbayMsgListUpdateConfirm", (m, ebayMsgCustomEntityObject) =>
            {
                if (ebayMsgCustomEntityObject != null)
                {
                    // A payload of any other type becomes null before it is passed to
                    // SyncToEbayMsgList.
                    EbayMsgCustomEntity ebayMsgCustomEntity = ebayMsgCustomEntityObject as EbayMsgCustomEntity;
                    viewModel.SyncToEbayMsgList(ebayMsgCustomEntity);
                }
            });
        }

        private async void OnListViewItemTapped(object sender, Syncfusion.ListView.XForms.ItemTappedEventArgs e)
        {
            var item = e.ItemData as EbayMsgCustomSimpleEntity;

            if (item == null)
                return;

            // Hands the detail page the tapped item together with the list's current search
            // parameters and record count.
            var detailPage = new EbayMsgDetailPage(item, viewModel.CurrentSearchParam, viewModel.RecordCount);

            await NavigationHelper.PushAsync(Navigation, detailPage, false);
        }

        private void ListViewSwipeEnded(object sender, Syncfusion.ListView.XForms.SwipeEndedEventArgs e)
        {
            viewModel.ItemIndex = e.ItemIndex;
        }

        private void ListViewSwipeStarted(object sender, Syncfusion.ListView.XForms.SwipeStartedEventArgs e)
        {
            // Setting -1 clears the stored row while a swipe is in progress, and SwipeEnded then
            // stores the swiped row's index.
            viewModel.ItemIndex = -1;
        }

        private async void PullToRefreshRefreshing(object sender, EventArgs e)
        {
            // InitializeAsync is not awaited, so the refresh indicator shows for a fixed 500 ms
            // rather than until the reload finishes.
            pullToRefresh.IsRefreshing = true;
            viewModel.InitializeAsync();
            await Task.Delay(500);
            pullToRefresh.IsRefreshing = false;
        }

        private void OnEbayMsgDeleteTapped(object sender, EventArgs e)
        {
        }

        private async void OnEbayUserFilterClicked(object sender, EventArgs e)
        {
            // Opens the filter popup only if one is not already on the popup stack, so repeated
            // taps do not stack copies.
            if (PopupNavigation.Instance.PopupStack.FirstOrDefault(page => page is EbayUserEbayMsgFilterPage) == null)
                await PopupNavigation.Instance.PushAsync(new EbayUserEbayMsgFilterPage("EbayUserChange"), true);
        }

        private void OnTextChanged(object sender, TextChangedEventArgs e)
        {
        }
    }
}
