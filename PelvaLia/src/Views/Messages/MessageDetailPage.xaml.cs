/*
 * Shows one message in a web view and keeps it current. When the web content finishes loading, and
 * whenever either handler below fires, the view model fetches the message again and passes it as
 * JSON to the page's updateModel script.
 */
using System;
using Newtonsoft.Json;
using PelvaLia.Models;
using PelvaLia.ViewModels;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PelvaLia.Views.Messages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MessageDetailPage : Controls.CustomBaseContentPage
    {
        private MessageDetailViewModel viewModel;

        public MessageDetailPage(MobileBaseMessageEntity message)
        {
            InitializeComponent();

            BindingContext = viewModel = new MessageDetailViewModel(message);

            // The first fetch waits for this event, so it happens only after the page that
            // receives updateModel has loaded.
            formsWebView.OnContentLoaded += (sender, e) =>
            {
                RefreshMessage();
            };
        }

        private async void RefreshMessage()
        {
            var message = await viewModel.GetMessageAsync();
            // The JSON text is inserted directly into the script call as its object argument.
            var messageString = JsonConvert.SerializeObject(message);
            await formsWebView.InjectJavascriptAsync($"updateModel({messageString});");
        }

        void OnReloadMessage(object sender, EventArgs args)
        {
            RefreshMessage();
        }

        private void OnRefreshRequested(object sender, EventArgs e)
        {
            RefreshMessage();
        }
    }
}
