/*
 * Shows a menu of message entries for the current user and opens a different list page depending
 * on each entry's catalog. The view model is both the binding context and the target of the
 * reloads. It loads on the first appearance and again whenever the selected user changes through
 * the toolbar filter popup or an event subscribed on appearance. Pull-to-refresh runs the view
 * model's refresh command.
 */
using PelvaLia.Helpers;
using Rg.Plugins.Popup.Services;
using Syncfusion.ListView.XForms;
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System.Linq;
using PelvaLia.Models;
using Syncfusion.SfPullToRefresh.XForms;

namespace PelvaLia.Views.EbayMsg
{
    /// <summary>
    /// 讯息 => 次页面选单.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class EbayMsgMenuPage : Controls.CustomBaseContentPage
    {
        private ViewModels.EbayMsgMenuViewModel viewModel;
        /// <summary>
        /// Set after the first load, so later appearances do not reload unless the user changes.
        /// </summary>
        private bool hasInitialize;

        public EbayMsgMenuPage()
        {
            this.InitializeComponent();

            this.BindingContext = this.viewModel = new ViewModels.EbayMsgMenuViewModel();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            if (!this.hasInitialize)
            {
                this.viewModel.InitializeAsync();
                this.hasInitialize = true;
            }

            // Refreshed on every appearance so the label shows a user picked on another page.
            this.toolbarItemEbayUser.Text = AppPreferences.CurrentSelectedEbayUser.ShortName;

            // The callback reloads the menu for the newly selected user.
            this.SubscribeEbayUserChange(this.toolbarItemEbayUser, () =>
            {
                this.viewModel.InitializeAsync();
            });
        }

        private async void OnListViewItemTapped(object sender, Syncfusion.ListView.XForms.ItemTappedEventArgs e)
        {
            EbayMsgMenuEntity item = e.ItemData as EbayMsgMenuEntity;

            if (item == null)
            {
                return;
            }

            // Category entries act only as headers, so tapping them does nothing.
            if (item.CataLog == EbayMsgCataLog.Category)
            {
                return;
            }

            // Queue entries open the queue list and Log entries open the log list. Every other
            // catalog opens the general message list.
            if (item.CataLog == EbayMsgCataLog.Queue)
            {
                var page = new EbayMsgQueueListPage(item);
                await NavigationHelper.PushAsync(this.Navigation, page, false);
            }
            else if (item.CataLog == EbayMsgCataLog.Log)
            {
                var page = new EbayMsgLogListPage(item);
                await NavigationHelper.PushAsync(this.Navigation, page, false);
            }
            else
            {
                var page = new EbayMsgListPage(item);
                await NavigationHelper.PushAsync(this.Navigation, page, false);
            }
        }

        private async void OnEbayUserFilterClicked(object sender, EventArgs e)
        {
            // The popup is pushed only when no filter popup is already on the stack, so repeated
            // taps add no duplicates.
            if (PopupNavigation.Instance.PopupStack.FirstOrDefault(page => page is GlobalFilter.EbayUserEbayMsgFilterPage) == null)
            {
                // EbayUserChange 為從哪頁按鈕進入此頁，以區分返回按鈕往那頁跳
                await PopupNavigation.Instance.PushAsync
                    (new Views.GlobalFilter.EbayUserEbayMsgFilterPage("EbayUserChange"));
            }
        }

        private async void PullToRefreshRefreshing(object sender, EventArgs e)
        {
            this.viewModel.RefreshCommand.Execute(null);
            // The command runs first, then the handler waits 500 milliseconds before it returns.
            await Task.Delay(500);
        }
    }
}
