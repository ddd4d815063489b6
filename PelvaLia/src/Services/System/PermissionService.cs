/*
 * Grants access on every platform except iOS, where the stored pro-purchase flag must be set.
 */
using PelvaLia.Helpers;
using Xamarin.Forms;

namespace PelvaLia.Services.System
{
    public class PermissionService
    {
        public static bool CheckPermission()
        {
            if (!AppPreferences.ProHasBeenPurchased && Device.RuntimePlatform == Device.iOS)
            {
                return false;
            }
            return true;
        }
    }
}
