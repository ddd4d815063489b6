/*
 * A feedback form that lets the user attach up to two photos, pick a feedback category and write
 * text, then sends everything through CommentService. Each image slot has a select button, a
 * preview and a cancel button. SelectImage routes to the camera or the album, fills the preview
 * and returns the image bytes, which the click handlers store in SelectImageStream1 or
 * SelectImageStream2. The cancel handlers restore the slot and reset its bytes, so an empty array
 * stands for no image. Submit validates the form, packs both byte arrays with the text, category
 * and device description into one entity, and pops the page on success.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using FFImageLoading.Forms;
using PelvaLia.Controls;
using PelvaLia.Helpers;
using PelvaLia.Models;
using PelvaLia.Services;
using PelvaLia.ViewModels;
using Plugin.Media;
using Plugin.Media.Abstractions;
using Syncfusion.XForms.Buttons;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PelvaLia.Views.Account
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CommentAddPage : ContentPage
    {
        /// <summary>
        /// Created in the constructor; its LocalResources supplies the localized texts for the
        /// action sheet, alerts and toasts on this page.
        /// </summary>
        private CommentAddViewModel viewModel;
        /// <summary>
        /// Bytes of the first attached image, sent as CommentImage1. It starts as an empty array
        /// and is reset to one rather than to null.
        /// </summary>
        public byte[] SelectImageStream1 { get; set; } = new byte[0];

        public byte[] SelectImageStream2 { get; set; } = new byte[0];

        public CommentAddPage()
        {
            InitializeComponent();
            BindingContext = viewModel = new CommentAddViewModel();
        }

        /// <summary>
        /// Shows an action sheet with no title and two localized options, then compares the
        /// returned button text with the same localized strings to choose camera or album.
        /// Dismissing the sheet matches neither option and yields an empty array, which the caller
        /// writes into the slot's bytes.
        /// </summary>
        private async Task<byte[]> SelectImage(ImageButton selectImageButton, ImageButton cancelImageButton, CachedImage showSelectImage)
        {
            var action = await DisplayActionSheet("", "", "", viewModel.LocalResources["TakePhoto"], viewModel.LocalResources["PickPhoto"]);
            if (action == viewModel.LocalResources["TakePhoto"])
            {
                return await TakePhoto(selectImageButton, cancelImageButton, showSelectImage);
            }
            else if (action == viewModel.LocalResources["PickPhoto"])
            {
                return await PickPhoto(selectImageButton, cancelImageButton, showSelectImage);
            }

            return new byte[0];
        }

        /// <summary>
        /// Checks camera support before opening the camera and asks for a small photo in a fixed
        /// directory with a fixed file name. On success it swaps the select button for the preview
        /// and cancel button. Every failure path returns an empty array and leaves the buttons
        /// unchanged.
        /// </summary>
        private async Task<byte[]> TakePhoto(ImageButton selectImageButton, ImageButton cancelImageButton, CachedImage showSelectImage)
        {
            try
            {
                if (!CrossMedia.Current.IsCameraAvailable || !CrossMedia.Current.IsTakePhotoSupported)
                {
                    await DisplayAlert(viewModel.LocalResources["ErrorMessage"], viewModel.LocalResources["NoUsableCameraFound"], viewModel.LocalResources["Confirm"]);
                    return new byte[0];
                }

                //打开相机拍照
                var file = await CrossMedia.Current.TakePhotoAsync(new StoreCameraMediaOptions
                {
                    PhotoSize = PhotoSize.Small,
                    Directory = "SjBIdrPics",
                    Name = "SjBIdr.jpg"
                });

                //如果还没有拍照将返回空
                if (file != null)
                {
                    //拍照后选择的图片
                    showSelectImage.Source = ImageSource.FromStream(() =>
                    {
                        // The lambda reopens the file stream each time the image source loads, so
                        // the MediaFile has to remain usable after this method returns.
                        return file.GetStream();
                    });

                    // A separate stream is read for the upload bytes. GetByteFromStream closes
                    // only that stream, not the ones the preview opens.
                    var GetByte = GetByteFromStream(file.GetStream());

                    //修改图片选择按钮状态
                    selectImageButton.IsVisible  = false;
                    showSelectImage.IsVisible    = true;
                    cancelImageButton.IsVisible  = true;
                    return GetByte;
                }

                return new byte[0];
            }
            catch (Exception ex)
            {
                LoggerHelper.Current.Error(ex.ToString());
                // A denied permission is recognised only by this message text. Any other
                // exception, or different wording, is just logged and returns empty bytes without
                // telling the user.
                if (ex.Message.Contains("Camera permission(s) are required"))
                {
                    ToastHelper.Current.SendToast(viewModel.LocalResources["YouHaveDeniedCameraAccessToTheAPP"]);
                    return new byte[0];
                }
                else
                {
                    return new byte[0];
                }
            }
        }

        /// <summary>
        /// Same flow as TakePhoto but for the album; an unsupported picker is reported with the
        /// album-permission message. Cancelling the picker gives a null file, so the method returns
        /// an empty array.
        /// </summary>
        private async Task<byte[]> PickPhoto(ImageButton selectImageButton, ImageButton cancelImageButton, CachedImage showSelectImage)
        {
            try
            {
                if (!CrossMedia.Current.IsPickPhotoSupported)
                {
                    await DisplayAlert(viewModel.LocalResources["ErrorMessage"], viewModel.LocalResources["PermissionToReadAlbumNotGranted"], viewModel.LocalResources["Confirm"]);
                    return new byte[0];
                }

                //从相册选择图片
                var file = await CrossMedia.Current.PickPhotoAsync(new PickMediaOptions
                {
                    PhotoSize = PhotoSize.Small
                });

                if (file != null)
                {
                    //从图片文件创建ImageSource
                    showSelectImage.Source = ImageSource.FromStream(() =>
                    {
                        return file.GetStream();
                    });

                    var GetByte = GetByteFromStream(file.GetStream());

                    selectImageButton.IsVisible = false;
                    showSelectImage.IsVisible = true;
                    cancelImageButton.IsVisible = true;

                    return GetByte;
                }

                return new byte[0];
            }
            catch (Exception ex)
            {
                LoggerHelper.Current.Error(ex.ToString());
                return new byte[0];
            }
        }

        private async Task<byte[]> PickPhoto_BK(ImageButton selectImageButton, ImageButton cancelImageButton, CachedImage showSelectImage)
        {
            try
            {
                if (!CrossMedia.Current.IsPickPhotoSupported)
                {
                    await DisplayAlert(viewModel.LocalResources["ErrorMessage"], viewModel.LocalResources["PermissionToReadAlbumNotGranted"], viewModel.LocalResources["Confirm"]);
                    return new byte[0];
                }

                //从相册选择图片
                using (var file = await CrossMedia.Current.PickPhotoAsync(new PickMediaOptions
                {
                    PhotoSize = PhotoSize.Small
                }))
                {
                    if (file != null)
                    {
                        //从图片文件创建ImageSource
                        showSelectImage.Source = ImageSource.FromStream(() =>
                        {
                            return file.GetStream();
                        });

                        var GetByte = GetByteFromStream(file.GetStream());

                        selectImageButton.IsVisible = false;
                        showSelectImage.IsVisible = true;
                        cancelImageButton.IsVisible = true;

                        return GetByte;
                    }

                    return new byte[0];
                }
            }
            catch (Exception ex)
            {
                LoggerHelper.Current.Error(ex.ToString());
                return new byte[0];
            }
        }

        /// <summary>
        /// Reads the whole stream into an array sized from stream.Length, looping because Read may
        /// return fewer bytes than requested. For a 5000-byte file, a first read of 4096 leaves
        /// offset at 4096 and a second read fills the last 904. If Read returns 0 early, the loop
        /// stops and the unread tail stays zero. The finally block closes the stream whether or not
        /// reading throws.
        /// </summary>
        private byte[] GetByteFromStream(Stream stream)
        {
            try
            {
                int length = (int)stream.Length;
                byte[] bytes = new byte[length];
                int offset = 0;
                int read;
                while (offset < length && (read = stream.Read(bytes, offset, length - offset)) > 0)
                {
                    offset += read;
                }
                stream.Close();
                //返回字节流
                return bytes;
            }
            catch (Exception)
            {
                throw;
            }
            finally
            {
                //关闭转换流
                stream.Close();
            }

        }

        /// <summary>
        /// The awaited result replaces slot 1's bytes once the user finishes or abandons the
        /// selection.
        /// </summary>
        private async void OnSelectImageButton1Clicked(object sender, EventArgs e)
        {
            SelectImageStream1 = await SelectImage(selectImageButton1, cancelImageButton1, showSelectImage1);
        }

        private async void OnSelectImageButton2Clicked(object sender, EventArgs e)
        {
            SelectImageStream2 = await SelectImage(selectImageButton2, cancelImageButton2, showSelectImage2);
        }

        /// <summary>
        /// Puts slot 1 back to its empty state: select button shown, preview hidden and cleared,
        /// and bytes emptied so submit sends no first image.
        /// </summary>
        private void OnCancelImageButton1Clicked(object sender, EventArgs e)
        {
            selectImageButton1.IsVisible  = true;
            showSelectImage1.IsVisible    = false;
            showSelectImage1.Source       = null;
            cancelImageButton1.IsVisible  = false;
            SelectImageStream1 = new byte[0];
        }

        private void OnCancelImageButton2Clicked(object sender, EventArgs e)
        {
            selectImageButton2.IsVisible  = true;
            showSelectImage2.IsVisible    = false;
            showSelectImage2.Source       = null;
            cancelImageButton2.IsVisible  = false;
            SelectImageStream2 = new byte[0];
        }

        /// <summary>
        /// Validates the category and the text length, builds the comment entity from the stored
        /// image bytes and the device name and version, and submits it. On success it removes the
        /// cached comment list entry and navigates back.
        /// </summary>
        private async void OnSubmitButtonClicked(object sender, EventArgs e)
        {
            try
            {
                //交互，避免重复点击
                btnSubmit.IsEnabled = false;

                // Category code sent as CommentType: 0 for improvement advice, 9 for other
                // problems.
                int type = 0;

                // At least one category must be ticked. IsChecked is nullable and only false is
                // compared, so a box in the null state passes this check and type stays 0.
                if (ImproveAdvice.IsChecked == false && OtherProblems.IsChecked == false)
                {
                    ToastHelper.Current.SendToast(viewModel.LocalResources[MobileMessageCodeType.PA_2000001.ToString().ToLower()]);
                    return;
                }

                // The comment must be 10 to 300 characters inclusive; for example, 9 or 301
                // characters are rejected with a toast.
                if (commentContent.Text.Length < 10 || commentContent.Text.Length > 300)
                {
                    ToastHelper.Current.SendToast(viewModel.LocalResources[MobileMessageCodeType.PA_2000002.ToString().ToLower()]);
                    return;
                }

                if (ImproveAdvice.IsChecked.HasValue)
                {
                    if (ImproveAdvice.IsChecked.Value)
                    {
                        type = 0;
                    }
                }

                // This check runs after the ImproveAdvice check, so when both boxes are ticked the
                // type ends up as 9.
                if (OtherProblems.IsChecked.HasValue)
                {
                    if (OtherProblems.IsChecked.Value)
                    {
                        type = 9;
                    }
                }

                //提交实体
                var submitData = await CommentService.AddMobileCommentAsync(new MobileCommentEntity
                {
                    CommentImage1 = SelectImageStream1,
                    CommentImage2 = SelectImageStream2,
                    Comment = commentContent.Text,
                    CommentType = type,
                    PhoneModels = DeviceInfo.Name + "-" + DeviceInfo.VersionString
                });
                // On a failed submission the server's message is shown and logged, and the page
                // stays open for another attempt.
                if (!submitData.IsSuccess)
                {
                    ToastHelper.Current.SendToast(submitData.Message);
                    LoggerHelper.Current.Error(submitData.Message);
                    return;
                }

                //移除缓存
                CacheHelper.Remove("PelvaLia.ViewModels.Account.CommentListViewModel");
                ToastHelper.Current.SendToast(viewModel.LocalResources["Success"]);

                //有效防止重复提交，故意延时放在这里
                await Task.Delay(100);

                //返回上一页
                await Navigation.PopAsync();
            }
            catch (Exception ex)
            {
                // Any exception from validation, the service call or navigation is only logged, so
                // the user sees no message.
                LoggerHelper.Current.Error(ex.ToString());
            }
            finally
            {
                // Runs on every exit, including the early validation returns, so the button is
                // re-enabled after each attempt.
                btnSubmit.IsEnabled = true;
            }
        }
    }
}
