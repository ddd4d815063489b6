/*
 * Shows the queued eBay messages for one menu entry and keeps the list in step with the selected
 * eBay user. The constructor builds the view model from the menu entity. The first appearance
 * loads the list and, if needed, puts a menu page below this one in the navigation stack. Every
 * appearance re-subscribes to the user-change and delete messages. Tapping a row opens its detail
 * page, and pull-to-refresh runs the view model's refresh command.
 */
using System;
using System.Linq;
using PelvaLia.Controls;
using PelvaLia.Helpers;
using PelvaLia.Models;
using PelvaLia.ViewModels;
using PelvaLia.Views.GlobalFilter;
using Rg.Plugins.Popup.Services;
using Syncfusion.ListView.XForms;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PelvaLia.Views.EbayMsg
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class EbayMsgQueueListPage : CustomBaseContentPage
    {
        private EbayMsgMenuEntity pageEbayMsgMenuEntity;
        private EbayMsgQueueListViewModel viewModel;

        /// <summary>
        /// Guards the one-time load and stack repair, so returning from the detail page does not
        /// reload the list.
        /// </summary>
        private bool hasInitialize = false;

        public EbayMsgQueueListPage(EbayMsgMenuEntity ebayMsgMenuEntity)
        {
            InitializeComponent();

            pageEbayMsgMenuEntity = ebayMsgMenuEntity;

            toolbarItemEbayUser.Text = AppPreferences.CurrentSelectedEbayUser.ShortName;

            BindingContext = viewModel = new EbayMsgQueueListViewModel(ebayMsgMenuEntity);

            Title = ebayMsgMenuEntity.MenuName;
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();

            if (!hasInitialize)
            {
                // Started without awaiting, so the stack check below runs while the list loads.
                viewModel.InitializeAsync();

                hasInitialize = true;

                // if ebaymsgqueuelistpage is opened directly from swiptemplateview (opentask), then the ebaymsgmnupage will be missing
                var existPages = Navigation.NavigationStack.FirstOrDefault(p => p is EbayMsgMenuPage);
                if (existPages == null)
                {
                    // With the menu page inserted before this one, back navigation lands on the
                    // menu instead of leaving the section.
                    Navigation.InsertPageBefore(new EbayMsgMenuPage(), this);
                }
            }

            // Runs on every appearance and reloads the list whenever the selected eBay user
            // changes.
            SubscribeEbayUserChange(toolbarItemEbayUser, () =>
            {
                viewModel.InitializeAsync();
            });                

            SubscribeEbayMsgDeleteConfirm();
        }

        private void SubscribeEbayMsgDeleteConfirm()
        {
            // Unsubscribing first keeps repeated appearances from registering the handler twice,
            // which would run the delete once per registration.
            FormsToolkit.MessagingService.Current.Unsubscribe<object>("EbayMsgQueueListDelete");
            FormsToolkit.MessagingService.Current.Subscribe<object>("EbayMsgQueueListDelete", (m, ebayMsgQueueEntityObject) =>
            {
                if (ebayMsgQueueEntityObject != null)
                {
                    EbayMsgQueueEntity ebayMsgQueueEntity = ebayMsgQueueEntityObject as EbayMsgQueueEntity;

                    viewModel.DeleteEbayMsgInCollection(ebayMsgQueueEntity);
                }
            });
        }

        async void OnListViewItemTapped(object sender, Syncfusion.ListView.XForms.ItemTappedEventArgs e)
        {
            EbayMsgQueueDetailPage ebayMsgQueueDetailPage = new EbayMsgQueueDetailPage(e.ItemData as EbayMsgQueueEntity);
            await NavigationHelper.PushAsync(Navigation, ebayMsgQueueDetailPage, false);
        }

        void ListViewSwipeStarted(object sender, Xamarin.Forms.SwipeStartedEventArgs e)
        {
            viewModel.ItemIndex = -1;
        }

        async void OnEbayUserFilterClicked(object sender, EventArgs e)
        {
            // The filter popup is pushed only if none is already open, so repeated taps do not
            // stack copies.
            var existPage = PopupNavigation.Instance.PopupStack.FirstOrDefault(page => page is EbayUserEbayMsgFilterPage);
            if (existPage == null)
            {
                var ebayUserFilterPage = new EbayUserEbayMsgFilterPage("EbayUserChange");

                await PopupNavigation.Instance.PushAsync(ebayUserFilterPage);
            }
        }

        private void OnTextChanged(object sender, TextChangedEventArgs e)
        {
        }

        private void PullToRefreshRefreshing(object sender, EventArgs e)
        {
            // The refresh command is run with a null parameter.
            viewModel.RefreshCommand.Execute(null);
        }
    }
}
