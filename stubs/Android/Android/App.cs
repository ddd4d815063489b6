// Stand-in for Xamarin.Android's Android.App members the head calls (activity, application context, notification channels).
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Stubs;

namespace Android.App
{
    [AttributeUsage(AttributeTargets.Class)]
    public partial class ActivityAttribute : Attribute
    {
        public string Label { get; set; }
        public string Icon { get; set; }
        public string Theme { get; set; }
        public bool MainLauncher { get; set; }
        public LaunchMode LaunchMode { get; set; }
        public ConfigChanges ConfigurationChanges { get; set; }
    }

    public partial class Activity : Context
    {
        public Intent Intent { get; set; }
        public Android.Views.Window Window { get; } = new Android.Views.Window();
        public bool IsFinishing { get; private set; }
        public bool IsDestroyed { get; private set; }
        /// <summary>The phone this activity runs on (a fresh phone has none of the old one's activities).</summary>
        public Phone Owner { get; } = Phone.Current;

        /// <summary>
        /// These lifecycle bodies are empty, so an override that skips the base call goes unnoticed
        /// here, unlike Android, which throws SuperNotCalledException.
        /// </summary>
        protected virtual void OnCreate(Bundle savedInstanceState) { }
        protected virtual void OnStart() { }
        protected virtual void OnRestart() { }
        protected virtual void OnResume() { }
        protected virtual void OnPause() { }
        protected virtual void OnStop() { }
        protected virtual void OnDestroy() { }
        protected virtual void OnNewIntent(Intent intent) { }
        public virtual void OnBackPressed() => Finish();
        public virtual void OnRequestPermissionsResult(int requestCode, string[] permissions, Permission[] grantResults) { }

        public virtual void Finish()
        {
            if (IsFinishing) return;
            IsFinishing = true;
            Phone.Current.Main.Post(() => Phone.Current.FinishActivity(this));
        }

        // Called by the phone, on the main thread, in Android's order.
        internal void PerformCreate(Bundle state) => OnCreate(state);
        internal void PerformStart() => OnStart();
        internal void PerformRestart() => OnRestart();
        internal void PerformResume() => OnResume();
        internal void PerformPause() => OnPause();
        internal void PerformStop() => OnStop();
        internal void PerformDestroy() { OnDestroy(); IsDestroyed = true; }
        internal void PerformNewIntent(Intent intent) => OnNewIntent(intent);
    }

    public partial class Application : Context
    {
        public static Context Context => Phone.Current.AppContext;
    }

    public enum NotificationImportance { None = 0, Min = 1, Low = 2, Default = 3, High = 4, Max = 5 }

    public partial class NotificationChannel : Java.Lang.Object
    {
        public NotificationChannel(string id, string name, NotificationImportance importance) { Id = id; Name = name; Importance = importance; }
        public string Id { get; }
        public string Name { get; }
        public NotificationImportance Importance { get; }
        public string Description { get; set; }
    }

    public partial class NotificationManager : Java.Lang.Object
    {
        public void CreateNotificationChannel(NotificationChannel channel) => Phone.Current.AddChannel(channel);
    }
}
