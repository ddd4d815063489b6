/*
 * Shows and hides Rg.Plugins.Popup pages for loading spinners and short toasts. All methods are
 * async void, so callers cannot await them or catch their exceptions. The four toast methods
 * follow one sequence: build a CustomToastPage, push it unless a toast with the same title is
 * already on the popup stack, wait one second, then remove the first toast with that title still
 * on the stack.
 */
using System.Linq;
using System.Threading.Tasks;
using PelvaLia.Interfaces;
using PelvaLia.ViewModels;
using PelvaLia.Views;
using PelvaLia.Views.Shared;

namespace PelvaLia.Helpers
{
    public class PromptHelper
    {

        /// <summary>
        /// 打开加载动画
        /// </summary>
        public static async void OpenLoadingPromptPage(string prompt)
        {
            var page = new LoadingPromptPage(prompt);
            // Pushes every time, so each call adds another loading page that needs its own
            // CloseLoadingPromptPage call.
            await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PushAsync(page, true);
        }

        /// <summary>
        /// 关闭加载动画
        /// </summary>
        public static async void CloseLoadingPromptPage()
        {
            //前置处理
            var currentPopupPage = Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopupStack.FirstOrDefault(page => page is LoadingPromptPage);
            // Removes only the first loading page found; with none open this does nothing.
            if (currentPopupPage != null)
            {
                //删除currentPopupPage
                await Rg.Plugins.Popup.Services.PopupNavigation.Instance.RemovePageAsync(currentPopupPage, true);
            }
        }

        /// <summary>
        /// 展示动画
        /// </summary>
        /// <param name="promptTitle"></param>
        /// <param name="promptType"></param>
        /// <param name="message"></param>
        public static async void Prompt(string promptTitle, PromptType promptType, string message)
        {
            // The page is built even when the duplicate check below keeps it from being shown.
            var page = new CustomToastPage(promptTitle, promptType ,message);
            //前置处理
            var currentPopupPage = Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopupStack.FirstOrDefault(p => p is CustomToastPage && p.Title == promptTitle);
            // Toasts are matched by comparing their Title with promptTitle, so the message and
            // type play no part in finding duplicates.
            if (currentPopupPage == null)
            {
                await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PushAsync(page, true);
            }

            // A second call with the same title within this second pushes nothing, but it still
            // removes the matching toast after its own delay, which can close the first toast
            // sooner.
            await Task.Delay(1000);
            //后置处理
            var remPopupPage = Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopupStack.FirstOrDefault(p => p is CustomToastPage && p.Title == promptTitle);
            // Searches again instead of reusing page, because the toast may already be gone or may
            // belong to another call with the same title.
            if (remPopupPage != null)
            {
                //删除remPopupPage
                await Rg.Plugins.Popup.Services.PopupNavigation.Instance.RemovePageAsync(remPopupPage, true);
            }
        }

        /// <summary>
        /// 展示成功动画
        /// </summary>
        /// <param name="message"></param>
        public static async void PromptSuccess(string promptTitle, string message = "")
        {
            // Same flow as Prompt, with PromptType.Success; message defaults to an empty string.
            var page = new CustomToastPage(promptTitle, PromptType.Success, message);
            //前置处理
            var currentPopupPage = Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopupStack.FirstOrDefault(p => p is CustomToastPage && p.Title == promptTitle);
            if (currentPopupPage == null)
            {
                await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PushAsync(page, true);
            }

            await Task.Delay(1000);
            //后置处理
            var remPopupPage = Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopupStack.FirstOrDefault(p => p is CustomToastPage && p.Title == promptTitle);
            if (remPopupPage != null)
            {
                //删除remPopupPage
                await Rg.Plugins.Popup.Services.PopupNavigation.Instance.RemovePageAsync(remPopupPage, true);
            }
        }

        /// <summary>
        /// 展示失败动画
        /// </summary>
        /// <param name="message"></param>
        public static async void PromptFailure(string promptTitle, string message = "")
        {
            // Same flow as Prompt, with PromptType.Failure.
            var page = new CustomToastPage(promptTitle, PromptType.Failure, message);
            //前置处理
            var currentPopupPage = Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopupStack.FirstOrDefault(p => p is CustomToastPage && p.Title == promptTitle);
            if (currentPopupPage == null)
            {
                await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PushAsync(page, true);
            }

            await Task.Delay(1000);
            //后置处理
            var remPopupPage = Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopupStack.FirstOrDefault(p => p is CustomToastPage && p.Title == promptTitle);
            if (remPopupPage != null)
            {
                //删除remPopupPage
                await Rg.Plugins.Popup.Services.PopupNavigation.Instance.RemovePageAsync(remPopupPage, true);
            }
        }

        public static async void PromptWarn(string promptTitle, string message = "")
        {
            // Same flow as Prompt, with PromptType.Warn.
            var page = new CustomToastPage(promptTitle, PromptType.Warn, message);
            //前置处理
            var currentPopupPage = Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopupStack.FirstOrDefault(p => p is CustomToastPage && p.Title == promptTitle);
            if (currentPopupPage == null)
            {
                await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PushAsync(page, true);
            }

            await Task.Delay(1000);
            //后置处理
            var remPopupPage = Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopupStack.FirstOrDefault(p => p is CustomToastPage && p.Title == promptTitle);
            if (remPopupPage != null)
            {
                //删除remPopupPage
                await Rg.Plugins.Popup.Services.PopupNavigation.Instance.RemovePageAsync(remPopupPage, true);
            }
        }
    }
}
