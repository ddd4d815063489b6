/*
 * Code-behind for the message list. It binds a MessageListViewModel, loads data on first
 * appearance, opens a MessageDetailPage for a tapped item, and routes pull-to-refresh to
 * SearchCommand. A delete tap passes the row's binding context to DeleteConfirm. The subscription
 * deletes any MobileBaseMessageEntity that arrives under EbayMessageListDeleteConfirmKey, after
 * storing its index in ItemIndex.
 */
using System;
using FormsToolkit;
using PelvaLia.Controls;
using PelvaLia.Helpers;
using PelvaLia.Models;
using PelvaLia.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PelvaLia.Views.Messages
{
    /// <summary>
    /// 系统消息列表（主页消息页签）
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MessageListPage : CustomBaseContentPage
    {
        private MessageListViewModel viewModel;
        private bool hasInitialize;

        public MessageListPage()
        {
            InitializeComponent();
            BindingContext = viewModel = new MessageListViewModel();
            MessagingService.Current.Unsubscribe<object>(MessageKeys.EbayMessageListDeleteConfirmKey);
            MessagingService.Current.Subscribe<object>(MessageKeys.EbayMessageListDeleteConfirmKey, (m, message) =>
            {
                if (message is MobileBaseMessageEntity entity)
                {
                    // The index is read before DeleteMessage runs, while the entity is still in
                    // MessageCollection.
                    viewModel.ItemIndex = viewModel.MessageCollection.IndexOf(entity);
                    viewModel.DeleteMessage(entity);
                }
            });
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Loads only on the first appearance; later returns keep the current list until
            // pull-to-refresh reloads it.
            if (!hasInitialize)
            {
                viewModel.InitializeAsync();
                hasInitialize = true;
            }
        }

        async void OnListViewItemTapped(object sender, Syncfusion.ListView.XForms.ItemTappedEventArgs e)
        {
            await NavigationHelper.PushAsync(Navigation, new MessageDetailPage(e.ItemData as MobileBaseMessageEntity), false);
        }

        void OnDeleteTapped(object sender, EventArgs e)
        {
            viewModel.DeleteConfirm(((BindableObject)sender).BindingContext);
        }

        private void PullToRefreshRefreshing(object sender, EventArgs e)
        {
            viewModel.SearchCommand.Execute(null);
        }
    }
}
