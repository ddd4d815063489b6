/*
 * Backs the add-comment screen: the view fills MobileCommentEntity and the two image byte arrays,
 * and CommentAddCommand sends them to the comment service. The command shows a success or failure
 * toast and sets LoadStatus when the add fails or throws. Whatever the outcome, a cache entry is
 * then written, and IsBusy is cleared after half a second.
 */
using System;
using System.Windows.Input;
using System.Threading.Tasks;
using PelvaLia.Services;
using Xamarin.Forms;
using PelvaLia.Models;
using PelvaLia.Helpers;

namespace PelvaLia.ViewModels
{
    public class CommentAddViewModel : BaseViewModel
    {
        public MobileCommentEntity MobileCommentEntity
        {
            get => mobileCommentEntity;
            set
            {
                mobileCommentEntity = value;

                RaisePropertyChanged(() => MobileCommentEntity);
            }
        }

        public Page CurrentPage { get; set; }

        public byte[] UploadPictureStream1 { get; set; }

        public byte[] UploadPictureStream2 { get; set; }

        private MobileCommentEntity mobileCommentEntity = new MobileCommentEntity();
        public CommentAddViewModel()
        {
        }


        private async Task ExecuteCommentAddCommandAsync()
        {
            try
            {

                // The images are copied onto the entity only when the command runs, so the arrays
                // can be set at any time before that. Null arrays are passed on as null.
                MobileCommentEntity.CommentImage1 = UploadPictureStream1;
                MobileCommentEntity.CommentImage2 = UploadPictureStream2;

                ResultData<bool> result = await CommentService.AddMobileCommentAsync(MobileCommentEntity);
                if (result.IsSuccess)
                {
                    ToastHelper.Current.SendToast(LocalResources["Success"]);
                }
                else
                {
                    ToastHelper.Current.SendToast(LocalResources["Failure"]);
                    LoggerHelper.Current.Error(result.Message);
                    LoadStatus = LoadMoreStatus.StausError;
                }
            }
            catch (Exception ex)
            {
                LoggerHelper.Current.Error(ex.ToString());
                LoadStatus = LoadMoreStatus.StausFail;
            }
            finally
            {
                // Stores the time one hour from now under the message list cache key, with its
                // expiry also one hour ahead. This runs even when the add failed.
                await CacheHelper.SetAsync<DateTime>("MessagePagedListCacheKey", DateTime.UtcNow.AddMinutes(60), DateTime.UtcNow.AddMinutes(60), true);

                // IsBusy is only cleared here; nothing in this class sets it to true.
                await Task.Delay(500);
                IsBusy = false;
            }
        }

        ICommand commentAddCommand;
        public ICommand CommentAddCommand
        {
            get => commentAddCommand ?? (commentAddCommand = new Command(async () => await ExecuteCommentAddCommandAsync()));
        }
    }
}
