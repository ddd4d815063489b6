/*
 * Guards page pushes with one static flag that both methods share. A push requested while another
 * is still awaiting is dropped and returns at once.
 */
using Xamarin.Forms;
using System.Threading.Tasks;


namespace PelvaLia.Helpers
{
    public static class NavigationHelper
    {
        private static bool navigating;

        public static async Task PushAsync(INavigation navigation, Page page, bool animate = false)
        {
            if (navigating) return;

            navigating = true;
            try
            {
                await navigation.PushAsync(page, animate);
            }
            finally
            {
                // Reset in finally so that a failed push does not block all later navigation.
                navigating = false;
            }
        }

        public static async Task PushModalAsync(INavigation navigation, Page page, bool animate = false)
        {
            if (navigating) return;

            navigating = true;
            try
            {
                await navigation.PushModalAsync(page, animate);
            }
            finally
            {
                navigating = false;
            }
        }
    }
}
