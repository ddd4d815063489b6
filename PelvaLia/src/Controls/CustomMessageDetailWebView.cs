using PelvaLia.Helpers;
using Xam.Plugin.WebView.Abstractions;
using Xamarin.Forms;

namespace PelvaLia.Controls
{
    /// <summary>
    /// Web view for HTML messages, policies and external pages, with the page's load status.
    /// </summary>
    public class CustomMessageDetailWebView : FormsWebView
    {
        public static readonly BindableProperty LoadStatusProperty = BindableProperty.Create(
            nameof(LoadStatus), typeof(LoadMoreStatus), typeof(CustomMessageDetailWebView), LoadMoreStatus.Default);

        public LoadMoreStatus LoadStatus
        {
            get => (LoadMoreStatus)GetValue(LoadStatusProperty);
            set => SetValue(LoadStatusProperty, value);
        }
    }
}
