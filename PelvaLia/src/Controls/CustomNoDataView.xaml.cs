/*
 * Code-behind for a XAML content view whose constructor only loads its compiled layout.
 */
using Xamarin.Forms.Xaml;

namespace PelvaLia.Controls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CustomNoDataView : Xamarin.Forms.ContentView
    {
        public CustomNoDataView()
        {
            InitializeComponent();
        }
    }
}
