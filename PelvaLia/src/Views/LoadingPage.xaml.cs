namespace PelvaLia.Views {
    /// <summary>
    /// Main loading page for when awaiting for return
    /// </summary>
    /// <seealso cref="Rg.Plugins.Popup.Pages.PopupPage" />
    [global::Xamarin.Forms.Xaml.XamlCompilationAttribute(global::Xamarin.Forms.Xaml.XamlCompilationOptions.Compile)]
    public partial class LoadingPage : global::Rg.Plugins.Popup.Pages.PopupPage {
        public LoadingPage() {
            InitializeComponent();
        }

        /// <summary>
        /// Returning true marks the back press as handled, so users cannot dismiss the loader.
        /// </summary>
        protected override bool OnBackButtonPressed() {
            return true;
        }
    }
}
