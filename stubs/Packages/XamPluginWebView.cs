// Stand-in for Xam.Plugin.WebView: FormsWebView keeps its content source and shows it, and any script injected into it, as plain text (no script engine).
using System;
using System.IO;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Xam.Plugin.WebView.Abstractions.Enumerations;
using Xamarin.Forms;

namespace Xam.Plugin.WebView.Abstractions.Enumerations
{
    public enum WebViewContentType { Internet, LocalFile, StringData }
}

namespace Xam.Plugin.WebView.Abstractions
{
    public class FormsWebView : ContentView
    {
        readonly Label shown = new Label();

        public FormsWebView() => Content = shown;

        public static readonly BindableProperty ContentTypeProperty =
            BindableProperty.Create(nameof(ContentType), typeof(WebViewContentType), typeof(FormsWebView), WebViewContentType.Internet);
        public static readonly BindableProperty SourceProperty =
            BindableProperty.Create(nameof(Source), typeof(string), typeof(FormsWebView), propertyChanged: (b, o, n) => ((FormsWebView)b).Load());

        public WebViewContentType ContentType
        {
            get => (WebViewContentType)GetValue(ContentTypeProperty);
            set => SetValue(ContentTypeProperty, value);
        }

        public string Source
        {
            get => (string)GetValue(SourceProperty);
            set => SetValue(SourceProperty, value);
        }

        public event EventHandler OnContentLoaded;

        // The content counts as loaded once the main thread gets to it (after the page that set Source has wired its handlers).
        void Load()
        {
            var asset = ContentType == WebViewContentType.LocalFile ? Path.Combine(AppContext.BaseDirectory, "Assets", Source ?? "") : null;
            shown.Text = ContentType == WebViewContentType.StringData ? Plain(Source) : File.Exists(asset) ? Plain(File.ReadAllText(asset)) : Source;
            if (string.IsNullOrEmpty(Source)) return;
            Device.BeginInvokeOnMainThread(() => OnContentLoaded?.Invoke(this, EventArgs.Empty));
        }

        // No script engine: the script is shown as text in place of what it would draw, and yields an empty result.
        public Task<string> InjectJavascriptAsync(string js)
        {
            shown.Text = Plain(js);
            return Task.FromResult(string.Empty);
        }

        static string Plain(string html) => Regex.Replace(html ?? "", "<(script|style|head)\\b.*?</\\1>|<[^>]*>|\\s+", " ", RegexOptions.Singleline | RegexOptions.IgnoreCase).Trim();
    }
}
