/*
 * Shows a popup page whose label displays the given prompt title, and which ignores the hardware
 * back button.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
namespace PelvaLia.Views.Shared
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LoadingPromptPage : Rg.Plugins.Popup.Pages.PopupPage
    {
        public LoadingPromptPage(string promptTitle)
        {
            InitializeComponent();

            // This must come after InitializeComponent, because that call creates the label from
            // the XAML.
            lblPromptTitle.Text = promptTitle;
        }

        protected override bool OnBackButtonPressed()
        {
            //disable Hardware Back Press
            return true;
        }
    }
}
