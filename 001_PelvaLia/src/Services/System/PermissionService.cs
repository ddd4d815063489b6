using FormsToolkit;
using PelvaLia.Helpers;
using PelvaLia.ParamModels.System;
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
