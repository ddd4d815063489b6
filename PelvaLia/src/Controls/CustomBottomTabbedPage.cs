/*
 * A TabbedPage whose tab bar is placed at the bottom on Android; the setting is Android-specific
 * and has no effect on other platforms.
 */
using Xamarin.Forms;
using AndroidSpecific = Xamarin.Forms.PlatformConfiguration.AndroidSpecific;

namespace PelvaLia.Controls
{
    public class CustomBottomTabbedPage : TabbedPage
    {
        public CustomBottomTabbedPage()
        {
            AndroidSpecific.TabbedPage.SetToolbarPlacement(On<Xamarin.Forms.PlatformConfiguration.Android>(), AndroidSpecific.ToolbarPlacement.Bottom);
        }
    }
}
