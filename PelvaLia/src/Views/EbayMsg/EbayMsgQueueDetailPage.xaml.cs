/*
 * Shows one eBay message queue entry and deletes it once the user confirms in a popup. The delete
 * handler opens a ConfirmPage with the key "EbayMsgQueueConfirmDelete". The page listens for
 * messages on that key, and a true result deletes the entry through the view model and then pops
 * this page.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using FormsToolkit;
using PelvaLia.Models;
using PelvaLia.ViewModels;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PelvaLia.Views.EbayMsg
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class EbayMsgQueueDetailPage : PelvaLia.Controls.CustomBaseContentPage
    {
        private EbayMsgQueueDetailViewModel viewModel;

        public EbayMsgQueueDetailPage(EbayMsgQueueEntity ebayMsgQueueEntity)
        {
            InitializeComponent();
            BindingContext = viewModel = new EbayMsgQueueDetailViewModel(ebayMsgQueueEntity);
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            SubscribeEbayMsgQueueDeleteConfirm();
        }

        private void SubscribeEbayMsgQueueDeleteConfirm()
        {
            // Removing any earlier handler first leaves one subscription, even though OnAppearing
            // can run many times. Otherwise one confirmation would delete and navigate back
            // repeatedly.
            MessagingService.Current.Unsubscribe<Object>("EbayMsgQueueConfirmDelete");
            MessagingService.Current.Subscribe<Object>("EbayMsgQueueConfirmDelete", async (m, confirmResult) =>
            {
                //confirmResult 为 true  表示点击了确定删除, false 则为取消删除
                if ((Boolean)confirmResult)
                {
                    await viewModel.DeleteEbayMsgQueueAsync();
                    await Task.Delay(200);
                    await Navigation.PopAsync();
                }
            });
        }

        private async void OnConfirmDeleteEbayMsgQueue(object sender, EventArgs e)
        {
            // If a ConfirmPage is already on the popup stack, a second tap does nothing instead of
            // stacking another dialog.
            var i = PopupNavigation.Instance.PopupStack.FirstOrDefault(page => page is Views.Shared.ConfirmPage);

            if (i == null)
            {
                i = new Views.Shared.ConfirmPage(viewModel.LocalResources["SureToDeleteEbayMsgQueue"], "EbayMsgQueueConfirmDelete");
                await PopupNavigation.Instance.PushAsync(i);
            }
        }
    }
}
