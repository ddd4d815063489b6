/*
 * Lazily resolves the platform's IToastHelper through DependencyService and reuses it on later
 * calls.
 */
using PelvaLia.Interfaces;
using Xamarin.Forms;

namespace PelvaLia.Helpers
{
    public class ToastHelper
    {
        private static IToastHelper toastHelper;
        public static IToastHelper Current => toastHelper ?? (toastHelper = DependencyService.Get<IToastHelper>());
    }
}
