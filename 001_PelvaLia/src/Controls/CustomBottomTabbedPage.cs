using Xamarin.Forms;

namespace PelvaLia.Controls
{
    public class CustomBottomTabbedPage : TabbedPage
    {
        public CustomBottomTabbedPage()
        {
        }
    }
}
