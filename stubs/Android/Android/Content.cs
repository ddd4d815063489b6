// Stand-in for Xamarin.Android's Android.Content, Android.Content.PM and Android.Locations members the head calls.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content.PM;
using Android.OS;
using Android.Stubs;

namespace Android.Content
{
    public partial class Context : Java.Lang.Object
    {
        public const string NotificationService = "notification";
        public const string LocationService = "location";

        public virtual Context ApplicationContext => Phone.Current.AppContext;
        public virtual string PackageName => Phone.Current.PackageName;
        public virtual PackageManager PackageManager => Phone.Current.PackageManager;
        public virtual Java.IO.File FilesDir => new Java.IO.File(Phone.Current.FilesDir);
        public virtual Java.IO.File CacheDir => new Java.IO.File(Phone.Current.CacheDir);
        public virtual Java.IO.File GetExternalFilesDir(string type)
        {
            var dir = System.IO.Path.Combine(Phone.Current.ExternalFilesDir, type ?? "");
            System.IO.Directory.CreateDirectory(dir);
            return new Java.IO.File(dir);
        }
        public virtual Java.Lang.Object GetSystemService(string name) => Phone.Current.GetSystemService(name);
        public virtual void StartActivity(Intent intent) => Phone.Current.StartActivity(this, intent);
        /// <summary>
        /// Always returns null here, unlike Android, which returns the current sticky broadcast
        /// that matches the filter, if there is one.
        /// </summary>
        public virtual Intent RegisterReceiver(BroadcastReceiver receiver, IntentFilter filter) { Phone.Current.RegisterReceiver(receiver, filter); return null; }
        public virtual void UnregisterReceiver(BroadcastReceiver receiver) => Phone.Current.UnregisterReceiver(receiver);
    }

    [Flags]
    public enum ActivityFlags
    {
        GrantReadUriPermission = 0x1, GrantWriteUriPermission = 0x2, NoHistory = 0x40000000, SingleTop = 0x20000000,
        NewTask = 0x10000000, ClearTop = 0x4000000, ClearTask = 0x8000
    }

    public partial class Intent : Java.Lang.Object
    {
        public const string ActionView = "android.intent.action.VIEW";
        public const string ActionMain = "android.intent.action.MAIN";
        Bundle extras;

        public Intent() { }
        public Intent(string action) { Action = action; }
        public Intent(string action, Android.Net.Uri uri) { Action = action; Data = uri; }
        /// <summary>
        /// The context argument is ignored here; only the type is kept.
        /// </summary>
        public Intent(Context packageContext, Type type) { ComponentType = type; }

        public string Action { get; set; }
        public Android.Net.Uri Data { get; set; }
        public string Type { get; set; }
        public string Package { get; private set; }
        public ActivityFlags Flags { get; set; }
        /// <summary>The class an explicit intent names (Android's ComponentName).</summary>
        public Type ComponentType { get; set; }
        public Bundle Extras => extras == null || extras.IsEmpty ? null : extras;

        public string GetStringExtra(string name) => extras?.GetString(name);
        public Intent PutExtra(string name, string value) { (extras ??= new Bundle()).PutString(name, value); return this; }
        public Intent SetPackage(string packageName) { Package = packageName; return this; }
        public Intent SetDataAndType(Android.Net.Uri data, string type) { Data = data; Type = type; return this; }
        public Intent AddFlags(ActivityFlags flags) { Flags |= flags; return this; }

        public override string ToString()
        {
            var parts = new List<string>();
            if (Action != null) parts.Add("act=" + Action);
            if (Data != null) parts.Add("dat=" + Data);
            if (Type != null) parts.Add("typ=" + Type);
            if (Package != null) parts.Add("pkg=" + Package);
            if (ComponentType != null) parts.Add("cmp=" + ComponentType.FullName);
            if (Flags != 0) parts.Add("flg=0x" + ((int)Flags).ToString("x"));
            if (Extras != null) parts.Add("extras=" + Extras);
            return "Intent { " + string.Join(" ", parts) + " }";
        }
    }

    public partial class IntentFilter : Java.Lang.Object
    {
        readonly List<string> actions = new List<string>();
        public IntentFilter() { }
        public void AddAction(string action) => actions.Add(action);
        public bool HasAction(string action) => actions.Contains(action);
    }

    public abstract partial class BroadcastReceiver : Java.Lang.Object
    {
        public abstract void OnReceive(Context context, Intent intent);
    }

    public partial class ActivityNotFoundException : Java.Lang.Exception
    {
        public ActivityNotFoundException(string message) : base(message) { }
    }
}

namespace Android.Content.PM
{
    [Flags]
    public enum PackageInfoFlags { Activities = 1, Receivers = 2, Services = 4, MetaData = 128 }
    public enum Permission { Denied = -1, Granted = 0 }
    public enum LaunchMode { Multiple = 0, SingleTop = 1, SingleTask = 2, SingleInstance = 3 }
    [Flags]
    public enum ConfigChanges { Locale = 4, Keyboard = 16, KeyboardHidden = 32, Orientation = 128, ScreenLayout = 256, UiMode = 512, ScreenSize = 1024, SmallestScreenSize = 2048 }

    public partial class PackageInfo : Java.Lang.Object
    {
        public string PackageName { get; set; }
        public string VersionName { get; set; }
        public int VersionCode { get; set; }
    }

    public partial class PackageManager : Java.Lang.Object
    {
        public virtual IList<PackageInfo> GetInstalledPackages(PackageInfoFlags flags)
            => Phone.Current.InstalledPackages.ToList().Select(Info).ToList();

        public virtual PackageInfo GetPackageInfo(string packageName, PackageInfoFlags flags)
        {
            if (!Phone.Current.InstalledPackages.Contains(packageName)) throw new NameNotFoundException(packageName);
            return Info(packageName);
        }

        static PackageInfo Info(string name)
        {
            var phone = Phone.Current;
            bool own = name == phone.PackageName;
            // Packages other than the app's own always report version "1.0" and code 1 here, while
            // Android reports each package's real version.
            return new PackageInfo { PackageName = name, VersionName = own ? phone.VersionName : "1.0", VersionCode = own ? phone.VersionCode : 1 };
        }

        public partial class NameNotFoundException : Java.Lang.Exception
        {
            public NameNotFoundException(string name) : base(name) { }
        }
    }
}

namespace Android.Locations
{
    public partial class LocationManager : Java.Lang.Object
    {
        public const string GpsProvider = "gps";
        /// <summary>
        /// The provider argument is ignored here: every provider reports the one GPS switch, unlike
        /// Android, which answers per provider.
        /// </summary>
        public bool IsProviderEnabled(string provider) => Phone.Current.GpsOn;
    }
}
