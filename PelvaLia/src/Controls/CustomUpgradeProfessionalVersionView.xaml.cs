using Xamarin.Forms.Xaml;

namespace PelvaLia.Controls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CustomUpgradeProfessionalVersionView : Xamarin.Forms.ContentView
    {
        /// <summary>
        /// "Please upgrade to the professional version" placeholder.
        /// </summary>
        public CustomUpgradeProfessionalVersionView()
        {
            InitializeComponent();
        }
    }
}
