// Stand-in for Rg.Plugins.Popup's Android entry point (Popup.Init, back button routing).
using System;
using System.Linq;
using Android.Content;
using Rg.Plugins.Popup.Services;

namespace Rg.Plugins.Popup
{
    public static class Popup
    {
        public static Context Context { get; private set; }

        public static void Init(Context context) => Context = context;

        // Back pressed on the phone: the top popup gets it first; unless it keeps it, it is closed.
        public static bool SendBackPressed(Action backPressedHandler = null)
        {
            var top = PopupNavigation.Instance.PopupStack.LastOrDefault();
            if (top == null) { backPressedHandler?.Invoke(); return false; }
            if (!top.SendBackButtonPressed()) _ = PopupNavigation.Instance.RemovePageAsync(top);
            return true;
        }
    }
}
