/*
 * Composes and sends a reply to one eBay message, and can open a popup for picking a reply
 * template. A send first checks the text and then posts a reply built from the message entity's
 * account, buyer, item, message, site and type fields. It reports success, a server failure or an
 * exception through prompts and the log. Both commands are created once and cached.
 */
using PelvaLia.Helpers;
using PelvaLia.Models;
using PelvaLia.ParamModels;
using PelvaLia.Services;
using PelvaLia.Views.EbayMsg;
using Rg.Plugins.Popup.Services;
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace PelvaLia.ViewModels
{
    public class EbayMsgReplyViewModel : BaseViewModel
    {
        /// <summary>
        /// Starts as an empty string. ReplyEbayMsgAsync calls Trim on it, so it must not be set to
        /// null.
        /// </summary>
        private string replyContent = string.Empty;
        public string ReplyContent
        {
            get => replyContent;
            set
            {
                replyContent = value;
                this.RaisePropertyChanged(()=>ReplyContent);
            }

        }
        public EbayMsgCustomEntity EbayMsgCustomEntity { get; set; }
        public Page CurrentPage { get; set; }
        public EbayMsgReplyViewModel(EbayMsgCustomEntity ebayMsgCustomEntity)
        {
            EbayMsgCustomEntity = ebayMsgCustomEntity;
        }
        /// <summary>
        /// Both checks run before the loading page opens, so their early returns need no cleanup.
        /// </summary>
        public async Task ReplyEbayMsgAsync()
        {
            if (ReplyContent.Trim().Length<=0)
            {
                PromptHelper.PromptWarn(LocalResources["PleaseEnterReplyMessage"]);
                return;
            }
            // The limit is measured on the untrimmed text, so 1990 characters plus 20 trailing
            // spaces makes 2010 and is rejected.
            if (ReplyContent.Length>2000)
            {
                PromptHelper.PromptWarn(LocalResources["Maximum2000Characters"]);
                return;
            }
            try
            {
                PromptHelper.OpenLoadingPromptPage("正在发送");               
                // The queue key is sent as Guid.Empty. Every other field is copied from the
                // message entity.
                var result = await EbayMsgService.ReplyEbayMsgAsync(
                    new EbayMsgReplyParam()
                    {
                        EbayUserKey = EbayMsgCustomEntity.EbayUserKey,
                        EbayMsgQueueKey = Guid.Empty,
                        Body = ReplyContent,
                        Subject = EbayMsgCustomEntity.EbayMsgSubject,
                        EbayBuyerID = EbayMsgCustomEntity.EbayBuyerID,
                        EbayItemID = EbayMsgCustomEntity.EbayItemID,
                        MsgID = EbayMsgCustomEntity.EbayMsgID,
                        ExternalMsgID = EbayMsgCustomEntity.EbayExternalMsgID,
                        SenderID= EbayMsgCustomEntity.EbaySender,
                        EbaySiteID=EbayMsgCustomEntity.EbaySiteID,
                        MsgType= EbayMsgCustomEntity.EbayMsgType,
                        QuestionType= EbayMsgCustomEntity.EbayQuestionType

                    }
                    );
                if (result.IsSuccess)
                {
                    PromptHelper.PromptSuccess($"{LocalResources["MessageHasBeenSentToSendQueue"]}");
                }
                else
                {
                    // The server's message is appended to the localized failure text, and the
                    // exception branch below appends the exception message in the same way.
                    PromptHelper.PromptFailure($"{LocalResources["Failure"]}：{result.Message}");
                    LoggerHelper.Current.Error(result.Message);
                    this.LoadStatus = LoadMoreStatus.StausError;
                }
            }
            catch (Exception ex)
            {
                PromptHelper.PromptFailure($"{LocalResources["Failure"]}：{ex.Message}");
                LoggerHelper.Current.Error(ex.ToString());
                this.LoadStatus = LoadMoreStatus.StausFail;
            }
            finally
            {
                PromptHelper.CloseLoadingPromptPage();
            }
        }

        public async Task SelectTemplate()
        {
            // Searches the popup stack for an open template page, so repeated taps do not push a
            // second copy.
            var containsTemplate = Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopupStack.FirstOrDefault(page => page is EbayMsgTemplatePage);
            if (containsTemplate == null)
            {
                var templatePage = new EbayMsgTemplatePage();
                await PopupNavigation.Instance.PushAsync(templatePage);
              
            }
        }
        /// <summary>
        /// Created on first read and then reused, unlike the list view model's commands, which are
        /// rebuilt on every read.
        /// </summary>
        public ICommand ReplyEbayMsgCommand => replyEbayMsgCommand ??
            (replyEbayMsgCommand = new Command(async () => await ReplyEbayMsgAsync()));

        private ICommand replyEbayMsgCommand;
        

        public ICommand SelectTemplateCommand => selectTemplateCommand ??
         (selectTemplateCommand = new Command(async () => await SelectTemplate()));
        private ICommand selectTemplateCommand;
    }
}
