/*
 * Shows one queued eBay message and lets the user delete it or ask for it to be sent again.
 * Deletion first removes the item on the server and, only after that succeeds, removes the local
 * SQLite row and publishes the entity so other parts of the app can react. A resend is addressed
 * by the message's log key rather than its queue key. Both operations do nothing further when no
 * entity is set, report the outcome with a prompt and a log entry, and set LoadStatus to
 * StausError for a rejected result or StausFail for an exception.
 */
using FormsToolkit;
using PelvaLia.Helpers;
using PelvaLia.Models;
using PelvaLia.ParamModels;
using PelvaLia.Services;
using Newtonsoft.Json;
using Syncfusion.Data.Extensions;
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace PelvaLia.ViewModels
{
    public class EbayMsgQueueDetailViewModel : BaseViewModel
    {
        /// <summary>
        /// EbayMsgQueue列表实体
        /// </summary>
        private EbayMsgQueueEntity ebayMsgQueueEntity;
        public EbayMsgQueueEntity EbayMsgQueueEntity
        {
            get => ebayMsgQueueEntity;
            set
            {
                ebayMsgQueueEntity = value;
                this.RaisePropertyChanged(() => EbayMsgQueueEntity);
            }
        }

        private bool hasError = false;

        public bool HasError
        {
            get { return hasError; }
            set
            {
                hasError = value;
                this.RaisePropertyChanged(() => HasError);
            }
        }
        public EbayMsgQueueDetailViewModel(EbayMsgQueueEntity ebayMsgQueueEntity)
        {
            EbayMsgQueueEntity = ebayMsgQueueEntity;

        }
        /// <summary>
        /// The server delete is keyed by EbayMsgQueueKey, while the SQLite delete uses Key, the
        /// composite of queue key and log key that the list view model assigns. The finally block
        /// also runs on the early return for a null entity, so the 500 ms pause and clearing IsBusy
        /// happen in every path.
        /// </summary>
        public async Task DeleteEbayMsgQueueAsync()
        {
            try
            {
                if (EbayMsgQueueEntity == null)
                    return;
                var result = await EbayMsgService.DeleteEbayMsgQueue(new EbayMsgQueueDeleteParam() { EbayMsgQueueKey = EbayMsgQueueEntity.EbayMsgQueueKey, });
                if (result.IsSuccess)
                {
                    await EbayMsgQueueService.DeleteFromSqliteAsync(EbayMsgQueueEntity.Key);
                    // The deleted entity itself is the message payload, published under the name
                    // EbayMsgQueueListDelete.
                    MessagingService.Current.SendMessage<object>($"EbayMsgQueueListDelete", EbayMsgQueueEntity);
                    PromptHelper.PromptSuccess(LocalResources["Success"]);
                }
                else
                {
                    PromptHelper.PromptFailure(LocalResources["Failure"]);
                    LoggerHelper.Current.Error(result.Message);
                    this.LoadStatus = LoadMoreStatus.StausError;
                }
            }
            catch (Exception ex)
            {
                LoggerHelper.Current.Error(ex.ToString());
                this.LoadStatus = LoadMoreStatus.StausFail;
            }
            finally
            {
                await Task.Delay(500);
                IsBusy = false;
            }
        }
        /// <summary>
        /// This is async void, so callers cannot await it or see when it finishes; every exception
        /// is caught and logged inside.
        /// </summary>
        public async void ResentEbayMsgAsync()
        {
            try
            {

                if (EbayMsgQueueEntity == null)
                    return;
                PromptHelper.OpenLoadingPromptPage("正在发送");
                var result = await EbayMsgService.ResentEbayMsgAsync(new EbayMsgResentParam() { EbayMsgLogKey = EbayMsgQueueEntity.EbayMsgLogKey, });
                if (result.IsSuccess)
                {
                    PromptHelper.PromptSuccess(LocalResources["Success"]);
                }
                else
                {
                    PromptHelper.PromptFailure(LocalResources["Failure"]);
                    LoggerHelper.Current.Error(result.Message);
                    this.LoadStatus = LoadMoreStatus.StausError;
                }
            }
            catch (Exception ex)
            {
                LoggerHelper.Current.Error(ex.ToString());
                this.LoadStatus = LoadMoreStatus.StausFail;
            }
            finally
            {
                PromptHelper.CloseLoadingPromptPage();
            }
        }
    }
}
