/*
 * Loads one message for a detail view, first from the local SQLite store by MessageKey and
 * otherwise from the remote message service, then marks it read. GetMessageAsync reads PushType
 * and MessageKey from the entity given to the constructor and replaces Message with the loaded
 * copy. HasError and LoadStatus report the outcome to bound views.
 */
using System;
using System.Threading.Tasks;

using PelvaLia.Helpers;
using PelvaLia.Models;
using PelvaLia.ParamModels;
using PelvaLia.Services;

namespace PelvaLia.ViewModels
{
    public class MessageDetailViewModel : BaseViewModel
    {
        private MobileBaseMessageEntity message;

        public MobileBaseMessageEntity Message
        {
            get
            {
                return message;
            }

            set
            {
                message = value;
                RaisePropertyChanged(() => Message);
            }
        }

        private bool hasError;

        public bool HasError
        {
            get
            {
                return hasError;
            }

            set
            {
                hasError = value;
                RaisePropertyChanged(() => HasError);
            }
        }

        /// <summary>
        /// IsBusy starts true so the view shows loading before GetMessageAsync runs, and only that
        /// method's finally block clears it.
        /// </summary>
        public MessageDetailViewModel(MobileBaseMessageEntity entity)
        {
            this.Message = entity;

            IsBusy = true;
        }

        /// <summary>
        /// Returns the loaded entity, or null on a failed call, on empty data or on any exception,
        /// and each null path sets HasError. A null Message throws inside the try and ends in the
        /// catch.
        /// </summary>
        public async Task<MobileBaseMessageEntity> GetMessageAsync()
        {
            try
            {
                IsBusy = true;

                HasError = false;

                LoadStatus = LoadMoreStatus.StausLoading;

                // 先检查数据库
                MobileBaseMessageEntity dbResult = await MessageService.GetMessageFromSqlite(Message.MessageKey);

                // A cached copy skips the network call entirely but still goes through the read
                // update.
                if (dbResult != null)
                {
                    LoadStatus = LoadMoreStatus.StausDefault;
                    Message = dbResult;
                    await UpdateMessageIsRead(dbResult);
                    return dbResult;
                }

                // 请求接口
                var result = await MessageService.GetMessageAsync(new MobileMessageGetParam
                {
                    PushType = Message.PushType,
                    MessageKey = Message.MessageKey
                });

                if (!result.IsSuccess)
                {
                    HasError = true;

                    LoadStatus = LoadMoreStatus.StausError;

                    LoggerHelper.Current.Error(result.Message);

                    return null;
                }

                // Empty data also counts as an error, but it gets the no-data status so the view
                // can tell it apart from a failed call.
                if (result.Data == null)
                {
                    LoadStatus = LoadMoreStatus.StausNodata;
                    HasError = true;
                    return null;
                }

                LoadStatus = LoadMoreStatus.StausDefault;

                Message = result.Data;

                await UpdateMessageIsRead(result.Data);

                return result.Data;
            }
            catch (Exception ex)
            {
                // Exceptions from the read update also land here, so null can be returned after
                // Message was already replaced.
                HasError = true;

                LoggerHelper.Current.Error(ex.ToString());

                return null;
            }
            finally
            {
                IsBusy = false;
            }
        }

        private async Task UpdateMessageIsRead(MobileBaseMessageEntity baseMessageEntity)
        {
            // 读状态
            if (!baseMessageEntity.IsRead)
            {
                // The flag is set on the in-memory entity before the call, so it stays true even
                // if the post fails and SQLite is not updated.
                baseMessageEntity.IsRead = true;

                var readResult = await MessageService.AddReadMessageAsync(new MobileReadMessageEntity
                {
                    AdminUserKey = UserInfoPreferences.AdminUserKey,
                    UserKey = UserInfoPreferences.UserKey,
                    MessageKey = baseMessageEntity.MessageKey,
                    IsDisplay = true,
                    IsRead = true
                });

                if (readResult.IsSuccess)
                {
                    await MessageService.UpdateToSqliteAsync(baseMessageEntity);
                }
            }
        }
    }
}
