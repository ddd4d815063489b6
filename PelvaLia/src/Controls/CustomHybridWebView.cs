/*
 * A WebView that carries a two-way bindable Data string and holds a single string callback.
 * RegisterAction stores the callback, InvokeAction passes a string to it, and Cleanup drops it so
 * later invocations do nothing.
 */
using System;
using Xamarin.Forms;

namespace PelvaLia.Controls
{
    public class CustomHybridWebView : WebView
    {
        public static readonly BindableProperty DataProperty = BindableProperty.Create ("Data", typeof(string), typeof(CustomHybridWebView), default(string), BindingMode.TwoWay, null, null);

        Action<string> action;

        public string Data {
            get { return (string)GetValue(DataProperty); }
            set { SetValue(DataProperty, value); }
        }

        public void RegisterAction(Action<string> callback)
        {
            // This replaces any earlier callback, so only the last one registered is kept.
            action = callback;
        }

        /// <summary>
        /// Cleanup this instance.
        /// 
        /// Remove all references in preparation for garbage collection
        /// </summary>
        public void Cleanup()
        {
            action = null;
        }

        public void InvokeAction(string data)
        {
            // A call made before registration, after Cleanup, or with null data is ignored
            // silently.
            if (action == null || data == null)
                return;
            action(data);
        }
    }
}
