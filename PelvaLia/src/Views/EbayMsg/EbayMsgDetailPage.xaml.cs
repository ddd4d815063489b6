/*
 * Shows one eBay message on a detail page and handles the user's actions on it through popups and
 * a messaging bus. The constructor builds the view model from the message, the search parameters
 * and the record count. It also hooks a web view script callback that opens an enlarged picture.
 * OnAppearing initializes the view model and subscribes five message handlers, and OnDisappearing
 * removes them, so the handlers are active only between those two events. Tap handlers push
 * popups, and the popupPage field remembers the last one so the back button can close it before
 * leaving the page.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using FormsToolkit;
using PelvaLia.Controls;
using PelvaLia.Helpers;
using PelvaLia.Models;
using PelvaLia.ParamModels;
using PelvaLia.ViewModels;
using PelvaLia.Views.Shared;
using Rg.Plugins.Popup.Extensions;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PelvaLia.Views.EbayMsg
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class EbayMsgDetailPage : CustomBaseContentPage
    {
        private EbayMsgDetailViewModel viewModel;
        /// <summary>
        /// Last popup pushed by a tap handler or the picture callback; OnBackButtonPressed closes
        /// it and sets it back to null.
        /// </summary>
        private Rg.Plugins.Popup.Pages.PopupPage popupPage;

        public EbayMsgDetailPage(EbayMsgCustomSimpleEntity ebayMsgCustomEntity, EbayMsgCustomSearchParam searchEbayMsgListParam, int recordCount)
        {
            InitializeComponent();
            // The same instance is used as the binding context and by every handler below, so
            // their edits to EbayMsgCustomEntity reach what the XAML binds to.
            BindingContext = viewModel = new EbayMsgDetailViewModel(ebayMsgCustomEntity, searchEbayMsgListParam, recordCount);

            //WebView注册的JS方法
            ebayMsgWebView.RegisterAction(smallPictureUrl => { PopupBigPicture(smallPictureUrl); });
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            // Runs on every appearance, including a return from the reply page, not just the first
            // one.
            viewModel.Initialize();

            SubscribeEbayMsgDeleteConfirm();
            SubscribeEbayMsgEbayFlagConfirm();
            SubscribeEbayMsgColorConfirm();
            SubscribeEbayMsgTagChange();
            SubscribeEbayMsgMoveFolder();
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();

            // Each unsubscribe must use the same key and type argument as its subscribe call, or
            // the old handler would stay registered and fire again after the next OnAppearing adds
            // another.
            UnSubscribeEbayMsgDeleteConfirm();
            UnSubscribeEbayMsgEbayFlagConfirm();
            UnSubscribeEbayMsgColorConfirm();
            UnSubscribeEbayMsgTagChange();
            UnSubscribeEbayMsgMoveFolder();
        }

        protected override bool OnBackButtonPressed()
        {
            // When a popup is tracked, the back press closes it and returns true so the page
            // itself stays. The removal is started without awaiting. A synchronous exception is
            // logged and the default back behaviour runs instead. The finally block clears the
            // field on both paths, so the next back press leaves the page.
            if (popupPage != null)
            {
                try
                {
                    Navigation.RemovePopupPageAsync(popupPage);
                    return true;
                }
                catch (Exception ex)
                {
                    LoggerHelper.Current.Error(ex.ToString());
                    return base.OnBackButtonPressed();
                }
                finally
                {
                    popupPage = null;
                }
            }
            else
            {
                return base.OnBackButtonPressed();
            }
        }

        #region 删除确认

        private void SubscribeEbayMsgDeleteConfirm()
        {
            // The key matches the one handed to ConfirmPage in OnShowDeleteConfirmPageTapped. The
            // payload is typed object and is cast to bool, so only true deletes.
            MessagingService.Current.Subscribe<object>("EbayMsgDetailDeleteConfirm",
                (m, confirmResult) =>
                {
                    if ((bool)confirmResult) viewModel.DeleteEbayMsg();
                });
        }

        private void UnSubscribeEbayMsgDeleteConfirm()
        {
            MessagingService.Current.Unsubscribe<object>("EbayMsgDetailDeleteConfirm");
        }
        #endregion

        #region Ebay旗帜确认

        private void SubscribeEbayMsgEbayFlagConfirm()
        {
            // One key serves both the set and remove prompts. The handler toggles the current
            // state: flagged true is sent as false, which unflags, and false is sent as true.
            MessagingService.Current.Subscribe<object>("EbayMsgEbayFlagConfirm",
                (m, confirmResult) =>
                {
                    if ((bool)confirmResult) viewModel.EbayMsgEbayFlag(!viewModel.EbayMsgCustomEntity.EbayFlagged);
                });
        }

        private void UnSubscribeEbayMsgEbayFlagConfirm()
        {
            MessagingService.Current.Unsubscribe<object>("EbayMsgEbayFlagConfirm");
        }
        #endregion

        #region Ebay旗帜颜色

        private void SubscribeEbayMsgColorConfirm()
        {
            MessagingService.Current.Subscribe<int>("EbayMsgFlagColor",
                (m, flag) =>
                {
                    // Flag is changed in place, and then the entity is assigned back to itself so
                    // the property setter runs again after the change.
                    viewModel.EbayMsgCustomEntity.Flag = flag;
                    viewModel.EbayMsgCustomEntity = viewModel.EbayMsgCustomEntity;
                    // Only the colour handler calls UpdateEbayMsg. The tag and folder handlers
                    // change the local entity alone.
                    viewModel.UpdateEbayMsg();
                });
        }

        private void UnSubscribeEbayMsgColorConfirm()
        {
            MessagingService.Current.Unsubscribe<int>("EbayMsgFlagColor");
        }
        #endregion

        #region Ebay信息需要更改的标签

        private void SubscribeEbayMsgTagChange()
        {
            MessagingService.Current.Subscribe<IList<EbayMsgRTTagCustomEntity>>("EbayMsgTag",
                (m, ebayMsgRTTagCustomList) =>
                {
                    // Keys and names are rebuilt from the whole received list, replacing the
                    // previous values rather than merging with them.
                    viewModel.EbayMsgCustomEntity.EbayMsgTagKeys = GetEbayMsgTagKeys(ebayMsgRTTagCustomList);
                    viewModel.EbayMsgCustomEntity.EbayMsgTagNames = GetEbayMsgTagNames(ebayMsgRTTagCustomList);
                    viewModel.EbayMsgCustomEntity = viewModel.EbayMsgCustomEntity;
                });
        }

        private void UnSubscribeEbayMsgTagChange()
        {
            MessagingService.Current.Unsubscribe<IList<EbayMsgRTTagCustomEntity>>("EbayMsgTag");
        }

        /// <summary>
        /// Joins the tag keys with "&amp;" and trims the final separator: keys 3 and 7 give
        /// "3&amp;7", and an empty list gives "".
        /// </summary>
        private string GetEbayMsgTagKeys(IList<EbayMsgRTTagCustomEntity> ebayMsgTagList)
        {
            StringBuilder ebayMsgTagKeySb = new StringBuilder();
            foreach (var ebayMsgTag in ebayMsgTagList)
            {
                ebayMsgTagKeySb.Append(ebayMsgTag.EbayMsgTagKey.ToString() + "&");
            }
            string result = ebayMsgTagKeySb.ToString();
            if (result.EndsWith("&"))
            {
                result = result.Substring(0, result.Length - 1);
            }
            return result;
        }

        /// <summary>
        /// Each name is followed by two spaces and the trailing spaces are kept, so tags A and B
        /// give "A  B  ". An empty list gives "".
        /// </summary>
        private string GetEbayMsgTagNames(IList<EbayMsgRTTagCustomEntity> ebayMsgTagList)
        {
            StringBuilder ebayMsgTagNameSb = new StringBuilder();
            foreach (var ebayMsgTag in ebayMsgTagList)
            {
                ebayMsgTagNameSb.Append(ebayMsgTag.EbayMsgTag + "  ");
            }
            return ebayMsgTagNameSb.ToString();
        }
        #endregion

        #region Ebay信息移动的文件夹

        private void SubscribeEbayMsgMoveFolder()
        {
            MessagingService.Current.Subscribe<EbayMsgPAFolderCustomEntity>("EbayMsgMoveFolder",
                (m, newSelectedEbayFolder) =>
                {
                    // An empty Guid key stands for no folder, so the folder name is cleared to ""
                    // instead of taking the popup entity's FolderName.
                    viewModel.EbayMsgCustomEntity.EbayMsgPAFolderKey = newSelectedEbayFolder.EbayMsgPAFolderKey;
                    if (newSelectedEbayFolder.EbayMsgPAFolderKey == Guid.Empty)
                    {
                        viewModel.EbayMsgCustomEntity.EbayFolderName = "";
                    }
                    else
                    {
                        viewModel.EbayMsgCustomEntity.EbayFolderName = newSelectedEbayFolder.FolderName;
                    }
                    viewModel.EbayMsgCustomEntity = viewModel.EbayMsgCustomEntity;
                });
        }

        private void UnSubscribeEbayMsgMoveFolder()
        {
            MessagingService.Current.Unsubscribe<EbayMsgPAFolderCustomEntity>("EbayMsgMoveFolder");
        }
        #endregion

        #region JS互调方法
        /// <summary>
        /// 弹出正方pop框
        /// </summary>
        private async void PopupBigPicture(string smallPictureUrl)
        {
            // Replace changes every occurrence of "$_0" in the URL, not just the first.
            smallPictureUrl = smallPictureUrl.Replace("$_0", "$_8");

            // At most one picture popup is pushed. A tap while one is already on the popup stack
            // does nothing and leaves popupPage unchanged.
            if (PopupNavigation.Instance.PopupStack.FirstOrDefault(page => page is WebViewShowInternetPage) == null)
            {
                popupPage = new WebViewShowInternetPage(smallPictureUrl, "");
                await PopupNavigation.Instance.PushAsync(popupPage);
            }
        }

        #endregion

        #region 事件处理方法

        private async void OnShowDeleteConfirmPageTapped(object sender, EventArgs e)
        {
            if (PopupNavigation.Instance.PopupStack.FirstOrDefault(page => page is ConfirmPage) == null)
            {
                // The second argument is the message key that the subscription in
                // SubscribeEbayMsgDeleteConfirm listens on.
                popupPage = new ConfirmPage(viewModel.LocalResources["SureToDeleteEbayMsg"], "EbayMsgDetailDeleteConfirm");
                await PopupNavigation.Instance.PushAsync(popupPage);
            }
        }

        private async void OnShowReplyPageTapped(object sender, EventArgs e)
        {
            // The reply page is pushed through normal navigation, not as a popup, so popupPage is
            // not set and the back button does not treat it specially.
            await NavigationHelper.PushAsync(this.Navigation, new EbayMsgReplyPage(viewModel.EbayMsgCustomEntity), false);
        }

        private async void OnShowFlagConfirmPageTapped(object sender, EventArgs e)
        {
            // The prompt text depends on the current flag state, but both branches use the same
            // key and the same guard against a second ConfirmPage.
            if (viewModel.EbayMsgCustomEntity.EbayFlagged)
            {
                if (PopupNavigation.Instance.PopupStack.FirstOrDefault(page => page is ConfirmPage) == null)
                {
                    popupPage = new ConfirmPage(viewModel.LocalResources["SureToRemoveTheFlag"], "EbayMsgEbayFlagConfirm");
                    await PopupNavigation.Instance.PushAsync(popupPage);
                }
            }
            else
            {
                if (PopupNavigation.Instance.PopupStack.FirstOrDefault(page => page is ConfirmPage) == null)
                {
                    popupPage = new ConfirmPage(viewModel.LocalResources["SureToSetFlag"], "EbayMsgEbayFlagConfirm");
                    await PopupNavigation.Instance.PushAsync(popupPage);
                }
            }
        }

        private async void OnShowEbayMsgColorPageTapped(object sender, EventArgs e)
        {
            if (PopupNavigation.Instance.PopupStack.FirstOrDefault(page => page is EbayMsgColorPage) == null)
            {
                // The colour page receives only the message key, while the folder and tag pages
                // receive the whole entity.
                popupPage = new EbayMsgColorPage(viewModel.EbayMsgCustomEntity.EbayMsgKey);
                await PopupNavigation.Instance.PushAsync(popupPage);
            }
        }

        private async void OnShowEbayMsgFolderPageTapped(object sender, EventArgs e)
        {
            if (PopupNavigation.Instance.PopupStack.FirstOrDefault(page => page is EbayMsgFolderPage) == null)
            {
                popupPage = new EbayMsgFolderPage(viewModel.EbayMsgCustomEntity);
                await PopupNavigation.Instance.PushAsync(popupPage);
            }
        }

        private async void OnShowEbayMsgTagPageTapped(object sender, EventArgs e)
        {
            if (PopupNavigation.Instance.PopupStack.FirstOrDefault(page => page is EbayMsgTagPage) == null)
            {
                // The tag page gets the entity together with its current tag key list.
                popupPage = new EbayMsgTagPage(viewModel.EbayMsgCustomEntity, viewModel.EbayMsgCustomEntity.EbayMsgTagKeyList);
                await PopupNavigation.Instance.PushAsync(popupPage);
            }
        }

        private async void OnShowEbayMsgRelatedPageTapped(object sender, EventArgs e)
        {
            if (PopupNavigation.Instance.PopupStack.FirstOrDefault(page => page is EbayMsgRelatedPage) == null)
            {
                // The related page is opened from the buyer ID and item ID of the shown message.
                popupPage = new EbayMsgRelatedPage(viewModel.EbayMsgCustomEntity.EbayBuyerID, viewModel.EbayMsgCustomEntity.EbayItemID);
                await PopupNavigation.Instance.PushAsync(popupPage);
            }
        }
        #endregion
    }
}
