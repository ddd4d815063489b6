/*
 * Shows a popup with a title and a status icon picked from the prompt type. Returning true from
 * the back-button override means the back button does not close it; instead, its close handler
 * removes a toast from the popup stack.
 */
using Rg.Plugins.Popup.Services;
using Rg.Plugins.Popup.Pages;
using System;
using PelvaLia.Helpers;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PelvaLia.Views.Shared
{
    /// <summary>
    /// 自定义 Toast 页面
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CustomToastPage : PopupPage
    {
        /// <summary>
        /// 初始化 CustomToastPage 类的新实例。
        /// </summary>
        public CustomToastPage(string promptTitle, PromptType promptType, string message)
        {
            // Must run first, because it loads the XAML that creates lblPromptTitle and imgResult.
            InitializeComponent();

            Title = promptTitle;
            lblPromptTitle.Text = promptTitle;
            // Types other than Success and Failure fall through to the warning icon.
            if (promptType == PromptType.Success)
                imgResult.Source = ImageSource.FromFile("ic_global_success.png");
            else if (promptType == PromptType.Failure)
                imgResult.Source = ImageSource.FromFile("ic_global_failure.png");
            else
                imgResult.Source = ImageSource.FromFile("ic_global_warning.png");
        }

        /// <summary>
        /// 重载导航按钮
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            return true;
        }

        /// <summary>
        /// 关闭弹出页面
        /// </summary>
        async void OnCloseClicked(object sender, EventArgs e)
        {
            // Finds the first CustomToastPage on the stack, which need not be this instance if
            // several are open; when none is found, nothing is removed.
            PopupPage currentPopupPage = PopupNavigation.Instance.PopupStack.FirstOrDefault(page => page is CustomToastPage);
            if (currentPopupPage != null)
                await PopupNavigation.Instance.RemovePageAsync(currentPopupPage, true);
        }
    }
}
