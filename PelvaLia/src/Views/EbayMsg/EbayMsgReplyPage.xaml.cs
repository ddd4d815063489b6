/*
 * Shows the reply page for one eBay message and fills the reply text from templates chosen
 * elsewhere. The constructor creates the view model, binds it, then registers two message
 * handlers. Each handler copies a chosen template's body into ReplyContent, replacing any text
 * already there.
 */
using FormsToolkit;
using PelvaLia.Models.EbayMsg;
using PelvaLia.ViewModels;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PelvaLia.Views.EbayMsg
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class EbayMsgReplyPage : Controls.CustomBaseContentPage
    {
        /// <summary>
        /// Both handlers write to this field, so it must be assigned before they subscribe.
        /// </summary>
        EbayMsgReplyViewModel viewModel;
        public EbayMsgReplyPage(Models.EbayMsgCustomEntity ebayMsgCustomEntity)
        {
            InitializeComponent();
            this.BindingContext = viewModel = new EbayMsgReplyViewModel(ebayMsgCustomEntity);
            SubscribeSelectCustomTemplate();
            SubscribeSelectSystemTemplate();
        }

        private void SubscribeSelectCustomTemplate()
        {
            // Unsubscribing first keeps repeated page construction from stacking handlers on this
            // key.
            MessagingService.Current.Unsubscribe<object>("EbaySelectCustomTemplate");
            MessagingService.Current.Subscribe<object>("EbaySelectCustomTemplate", (m, ebayMsgTemplateEntityObject) =>
             {
                 if (ebayMsgTemplateEntityObject != null)
                 {
                     var model = ebayMsgTemplateEntityObject as EbayMsgTemplateEntity;
                     viewModel.ReplyContent = model.EbayMsgBody;
                 }
             });
        }

        private void SubscribeSelectSystemTemplate()
        {
            MessagingService.Current.Unsubscribe<Object>("EbaySelectSystemTemplate");
            // Same flow as the custom template, but reads Body from a MsgTemplateEntity payload.
            MessagingService.Current.Subscribe<object>("EbaySelectSystemTemplate", (m, msgTemplateEntity) =>
            {
                if (msgTemplateEntity != null)
                {
                    var model = msgTemplateEntity as MsgTemplateEntity;
                    viewModel.ReplyContent = model.Body;
                }
            });
        }
    }
}
