/*
 * Shows a popup with a title, prompt text, warning text and an optional progress bar, and closes
 * it when the close button is pressed or a "DownloadCompleted" message arrives. The message
 * subscription is added when the page appears and removed when it disappears, so only a shown page
 * reacts to it.
 */
using FormsToolkit;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Rg.Plugins.Popup.Services;

namespace PelvaLia.Views.Shared
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PromptPage
    {
        #region Constructors

        public PromptPage(string title, string promptContent, string warningContent, bool isShowProgressBar = false)
        {
            // InitializeComponent has to run first because it creates the named labels and
            // progress bar that the next lines set.
            InitializeComponent();
            lblTitle.Text = title;
            lblPromptContent.Text = promptContent;
            lblWarningContent.Text = warningContent;
            progressBar.IsVisible = isShowProgressBar;
        }
        #endregion

        #region Lifecycle
        protected override void OnAppearing()
        {
            base.OnAppearing();
            SubscribeDownloadCompleted();
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            UnSubscribeDownloadCompleted();
        }
        #endregion

        #region Private Methods

        // Subscribe to event DownloadCompleted to close popup
        void SubscribeDownloadCompleted()
        {
            MessagingService.Current.Subscribe("DownloadCompleted",
                                               async (service) =>
            {
                // The message payload is ignored; the handler just pops the topmost popup.
                await PopupNavigation.Instance.PopAsync();
            });
        }

        public void UnSubscribeDownloadCompleted()
        {
            // Removing the subscription on disappearing stops a later message from popping some
            // other popup once this one is gone.
            MessagingService.Current.Unsubscribe("DownloadCompleted");
        }
        #endregion

        #region Events

        private async void OnCloseClicked(object sender, System.EventArgs e)
        {
            await PopupNavigation.Instance.PopAsync();
        }
        #endregion
    }
}
