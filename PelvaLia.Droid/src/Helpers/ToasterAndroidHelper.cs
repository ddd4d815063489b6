/*
 * Shows a long Android toast through the shared toast interface, using the current activity as
 * context or the application context when none is current.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using PelvaLia.Interfaces;

namespace PelvaLia.Droid.Helpers
{
    public class ToasterAndroidHelper : IToastHelper
    {
        public void SendToast(string message)
        {
            Context context = Plugin.CurrentActivity.CrossCurrentActivity.Current.Activity;
            if (context == null)
            {
                context = Android.App.Application.Context;
            }



            // Toasts need the UI thread, so posting here lets callers on background threads use
            // SendToast.
            Xamarin.Forms.Device.BeginInvokeOnMainThread(() => {
                Toast.MakeText(context, message, ToastLength.Long).Show();
            });
        }
        public void DebugSendToast(string message, bool debugOnly = false)
        {
        }
    }
}
