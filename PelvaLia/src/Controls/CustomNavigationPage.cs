using Xamarin.Forms;

namespace PelvaLia.Controls
{
    /// <summary>
    /// App-wide navigation root (bar colour and Android back handling come from CustomNotificationNavigationPage).
    /// </summary>
    public class CustomNavigationPage : CustomNotificationNavigationPage
    {
        public CustomNavigationPage(Page root) : base(root)
        {
        }
    }
}
