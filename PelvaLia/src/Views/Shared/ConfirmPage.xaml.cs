/*
 * Shows a confirmation popup, closes it on either button, then broadcasts the answer through
 * MessagingService under the caller's message key. Without sendData the payload is true or false;
 * with it, OK sends that data and cancel sends null.
 */
using FormsToolkit;
using Rg.Plugins.Popup.Services;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PelvaLia.Views.Shared
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ConfirmPage : Rg.Plugins.Popup.Pages.PopupPage
    {
        string messageKey;
        object sendData;
        public ConfirmPage(string confirmText, string messageKey)
        {
            InitializeComponent();
            lblConfirmText.Text = confirmText;
            this.messageKey = messageKey;
        }
        public ConfirmPage(string confirmText, string confirmButtonText, string messageKey, object sendData)
        {
            InitializeComponent();
            lblConfirmText.Text = confirmText;
            lblConfirmButtonText.Text = confirmButtonText;
            this.messageKey = messageKey;
            this.sendData = sendData;
        }
        async void OnCancelClicked(object sender, EventArgs e)
        {
            await PopupNavigation.Instance.PopAsync();
            // Cast keeps both branches typed as object: for example, no data gives false, while
            // data present gives null.
            MessagingService.Current.SendMessage(messageKey, sendData == null ? (object)false : null);
        }
        async void OnOKClicked(object sender, EventArgs e)
        {
            // The popup is popped before sending, so subscribers run once it has closed.
            await PopupNavigation.Instance.PopAsync();
            MessagingService.Current.SendMessage(messageKey, sendData ?? true);
        }
    }
}
