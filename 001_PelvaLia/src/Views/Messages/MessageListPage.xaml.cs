using System;
using PelvaLia.Controls;
using PelvaLia.Helpers;
using PelvaLia.Models;
using PelvaLia.ViewModels;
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
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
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

        private void PullToRefreshRefreshing(object sender, EventArgs e)
        {
            viewModel.SearchCommand.Execute(null);
        }
    }
}
