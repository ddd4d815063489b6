/*
 * Shows a confirmation popup and, after it closes, reports the user's choice to subscribers
 * through MessagingService under the message key the caller supplies.
 */
using FormsToolkit;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PelvaLia.Views.Shared
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ConfirmBKPage : PopupPage
    {
        readonly string messageKey;
        readonly object sendData;
        /// <summary>
        /// Without sendData, subscribers get plain booleans.
        /// </summary>
        public ConfirmBKPage(string confirmText, string messageKey)
        {
            InitializeComponent();
            lblConfirmText.Text = confirmText;
            this.messageKey = messageKey;
        }

        public ConfirmBKPage(string confirmText, string confirmButtonText, string messageKey, object sendData)
        {
            InitializeComponent();
            lblConfirmText.Text = confirmText;
            lblConfirmButtonText.Text = confirmButtonText;
            this.messageKey = messageKey;
            this.sendData = sendData;
        }

        async void OnCancelClicked(object sender, EventArgs e)
        {
            // The popup is removed before the message goes out, so subscribers act after it has
            // closed.
            await PopupNavigation.Instance.PopAsync();
            // Cancel sends false when no sendData was given, but null when sendData exists, so
            // listeners expecting data treat null as a refusal.
            MessagingService.Current.SendMessage(messageKey, sendData == null ? (object)false : null);
        }

        async void OnOKClicked(object sender, EventArgs e)
        {
            await PopupNavigation.Instance.PopAsync();
            // OK returns the stored sendData or, if none, true.
            MessagingService.Current.SendMessage(messageKey, sendData ?? true);            
        }
    }
}
