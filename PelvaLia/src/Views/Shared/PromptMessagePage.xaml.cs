using Rg.Plugins.Popup.Services;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PelvaLia.Views.Shared
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PromptMessagePage
    {
        public PromptMessagePage(string title, string promptContent)
        {
            InitializeComponent();
            lblTitle.Text = title;
            lblPromptContent.Text = promptContent;
        }

        /// <summary>
        /// Closes the popup page.
        /// </summary>
        private async void OnCloseEbayMsgColorPageClicked(object sender, EventArgs e)
        {
            await PopupNavigation.Instance.PopAsync(true);
        }

        /// <summary>
        /// Handles a tap outside the popup box; the popup stays open.
        /// </summary>
        private void OnCloseEbayUserClicked(object sender, EventArgs e)
        {
        }
    }
}
