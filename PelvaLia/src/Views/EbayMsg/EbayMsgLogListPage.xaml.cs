/*
 * Lists eBay message queue entries for one menu item through a view model that is also the binding
 * context. The first appearance starts loading and places a menu page beneath this one if the
 * navigation stack lacks one. Every appearance subscribes to eBay user changes to reload the list.
 * Tapping an entry opens its detail page.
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
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PelvaLia.Views.EbayMsg
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class EbayMsgLogListPage : CustomBaseContentPage
    {
        private EbayMsgQueueListViewModel viewModel;
        /// <summary>
        /// Set after the first appearance, so coming back from the detail page does not reload the
        /// list or insert the menu page again.
        /// </summary>
        private bool hasInitialize = false;

        public EbayMsgLogListPage(EbayMsgMenuEntity ebayMsgMenuEntity)
        {
            InitializeComponent();

            toolbarItemEbayUser.Text = AppPreferences.CurrentSelectedEbayUser.ShortName;

            BindingContext = viewModel = new EbayMsgQueueListViewModel(ebayMsgMenuEntity);
            Title = ebayMsgMenuEntity.MenuName;
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();

            if (!hasInitialize)
            {
                // The load is not awaited, so the page keeps appearing while data arrives.
                viewModel.InitializeAsync();
                hasInitialize = true;

                var previousPage = Navigation.NavigationStack.FirstOrDefault(p => p is EbayMsgMenuPage);
                if (previousPage == null)
                {
                    // Inserting below this page makes back navigation land on the menu.
                    Navigation.InsertPageBefore(new EbayMsgMenuPage(), this);
                }
            }

            SubscribeEbayUserChange(toolbarItemEbayUser, () =>
            {
                viewModel.InitializeAsync();
            });
        }

        private async void OnListViewItemTapped(object sender, Syncfusion.ListView.XForms.ItemTappedEventArgs e)
        {
            // If ItemData is not an EbayMsgQueueEntity, the cast gives null.
            var detailPage = new EbayMsgLogDetailPage(e.ItemData as EbayMsgQueueEntity);
            await NavigationHelper.PushAsync(Navigation, detailPage, false);
        }

        private void ListViewSwipeStarted(object sender, Xamarin.Forms.SwipeStartedEventArgs e)
        {
            viewModel.ItemIndex = -1;
        }

        private void OnTextChanged(object sender, TextChangedEventArgs e)
        {
        }

        private async void OnEbayUserFilterClicked(object sender, EventArgs e)
        {
            // Checks the popup stack first so repeated taps do not open a second filter popup.
            var page = PopupNavigation.Instance?.PopupStack?.FirstOrDefault(x => x is EbayUserEbayMsgFilterPage);

            if (page == null)
                await PopupNavigation.Instance.PushAsync(new EbayUserEbayMsgFilterPage("EbayUserChange"));
        }

        private void PullToRefreshRefreshing(object sender, EventArgs e)
        {
            viewModel.RefreshCommand.Execute(null);
        }
    }
}
