/*
 * Shows the details of one message queue entry through a view model and, if the entry is not
 * marked successful, adds a toolbar button that resends it. Tapping the button opens a
 * confirmation popup tied to the "EbayMsgResentConfirm" message. The subscription set up each time
 * the page appears handles the answer by clearing the toolbar and asking the view model to resend.
 */
using System;
using System.Linq;
using FormsToolkit;
using PelvaLia.Controls;
using PelvaLia.Models;
using PelvaLia.ViewModels;
using PelvaLia.Views.Shared;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PelvaLia.Views.EbayMsg
{
    /// <summary>
    /// 消息发送记录详情
    /// </summary>
    [XamlCompilationAttribute(XamlCompilationOptions.Compile)]
    public partial class EbayMsgLogDetailPage : CustomBaseContentPage
    {
        private EbayMsgQueueDetailViewModel viewModel;

        public EbayMsgLogDetailPage(EbayMsgQueueEntity ebayMsgQueueEntity)
        {
            this.InitializeComponent();
            this.BindingContext = viewModel = new EbayMsgQueueDetailViewModel(ebayMsgQueueEntity);

            // The resend button is added only when IsSuccess is false.
            if (!ebayMsgQueueEntity.IsSuccess)
            {
                ToolbarItem resendToolbarItem = new ToolbarItem
                {
                    Text = viewModel.LocalResources["Resend"],
                    Order = ToolbarItemOrder.Default,
                };
                resendToolbarItem.Clicked += OnConfirmResentEbayMs;
                ToolbarItems.Add(resendToolbarItem);
            }
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            this.SubscribeEbayMsgQueueDeleteConfirm();
        }

        /// <summary>
        /// 订阅重新发送
        /// </summary>
        private void SubscribeEbayMsgQueueDeleteConfirm()
        {
            // Unsubscribing first means repeated appearances leave a single handler, so one
            // confirmation triggers one resend.
            MessagingService.Current.Unsubscribe<object>("EbayMsgResentConfirm");
            MessagingService.Current.Subscribe<object>("EbayMsgResentConfirm", (m, confirmResult) =>
            {
                // The payload is cast to bool, so the popup must publish a boolean result.
                if ((bool)confirmResult)
                {
                    // Removing the button stops a second resend from the same page.
                    ToolbarItems.Clear();
                    viewModel.ResentEbayMsgAsync();
                }
            });
        }

        async void OnConfirmResentEbayMs(object sender, EventArgs e)
        {
            // An already open ConfirmPage is reused, so repeated taps do not stack popups.
            PopupPage confirm = PopupNavigation.Instance.PopupStack.FirstOrDefault(page => page is ConfirmPage);
            if (confirm == null)
            {
                confirm = new ConfirmPage("确定重新发送？", "EbayMsgResentConfirm");
                await PopupNavigation.Instance.PushAsync(confirm);
            }
        }
    }
}
