// Stand-in for Xamarin.Android's Android.OS, Android.Net, Android.Provider, Android.Views and Android.Widget members the head calls.
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Stubs;

namespace Android.OS
{
    public partial class Bundle : Java.Lang.Object
    {
        readonly Dictionary<string, object> values = new Dictionary<string, object>();
        public Bundle() { }
        public Bundle(Bundle other) { if (other != null) foreach (var kv in other.values) values[kv.Key] = kv.Value; }
        public object Get(string key) => key != null && values.TryGetValue(key, out var v) ? v : null;
        /// <summary>
        /// Any stored value is turned into a string here, while Android returns null when the value
        /// under the key is not a string.
        /// </summary>
        public string GetString(string key) => Get(key)?.ToString();
        public void PutString(string key, string value) => values[key] = value;
        public bool IsEmpty => values.Count == 0;
        public override string ToString() => "Bundle[{" + string.Join(", ", values.Select(kv => kv.Key + "=" + kv.Value)) + "}]";
    }

    public enum BuildVersionCodes { Lollipop = 21, M = 23, N = 24, O = 26, P = 28, Q = 29, R = 30, S = 31 }

    public static partial class Build
    {
        public static partial class VERSION
        {
            public static BuildVersionCodes SdkInt => (BuildVersionCodes)Phone.Current.SdkInt;
        }
    }

    /// <summary>A thread's message queue: Loop runs what handlers post to it until Quit.</summary>
    public partial class Looper : Java.Lang.Object
    {
        [System.ThreadStatic] static Looper mine;
        readonly System.Collections.Concurrent.BlockingCollection<System.Action> queue = new System.Collections.Concurrent.BlockingCollection<System.Action>();
        /// <summary>
        /// A second call keeps the existing Looper here, while Android throws when a thread
        /// prepares twice.
        /// </summary>
        public static void Prepare() => mine ??= new Looper();
        public static Looper MyLooper() => mine;
        /// <summary>
        /// Returns at once here on a thread with no Looper, while Android throws.
        /// </summary>
        public static void Loop() { if (mine != null) foreach (var action in mine.queue.GetConsumingEnumerable()) action(); }
        public void Quit() => queue.CompleteAdding();
        internal void Post(System.Action action) { try { queue.Add(action); } catch (System.InvalidOperationException) { } }
    }

    public partial class Handler : Java.Lang.Object
    {
        readonly Looper looper;
        public Handler(Looper looper) { this.looper = looper; }
        public bool PostDelayed(System.Action action, long delayMillis)
        {
            System.Threading.Tasks.Task.Delay((int)delayMillis).ContinueWith(_ => looper.Post(action));
            return true;
        }
    }

    public static partial class Process
    {
        public static int MyPid() => Phone.Current.Pid;
        public static void KillProcess(int pid) { if (pid == Phone.Current.Pid) Phone.Current.KillProcess(); }
    }

    public static partial class Environment
    {
        public const string DirectoryDownloads = "Download";
    }
}

namespace Android.Net
{
    public partial class Uri : Java.Lang.Object
    {
        readonly string text;
        Uri(string s) { text = s; }
        public static Uri Parse(string uriString) => new Uri(uriString);
        public override string ToString() => text;
    }
}

namespace Android.Provider
{
    public static partial class Settings
    {
        public const string ActionLocationSourceSettings = "android.settings.LOCATION_SOURCE_SETTINGS";
    }
}

namespace Android.Views
{
    [System.Flags]
    public enum WindowManagerFlags { KeepScreenOn = 0x80, Fullscreen = 0x400, TranslucentStatus = 0x4000000, TranslucentNavigation = 0x8000000 }

    public partial class Window : Java.Lang.Object
    {
        public WindowManagerFlags Flags { get; private set; }
        public void AddFlags(WindowManagerFlags flags) => Flags |= flags;
    }
}

namespace Android.Widget
{
    public enum ToastLength { Short = 0, Long = 1 }

    public partial class Toast : Java.Lang.Object
    {
        readonly string text;
        Toast(string text) { this.text = text; }
        public static Toast MakeText(Context context, string text, ToastLength duration) => new Toast(text);
        /// <summary>Shown when the main thread gets to it.</summary>
        public void Show() => Phone.Current.Main.Post(() => Phone.Current.ShowToast(text));
    }
}

namespace AndroidX.Core.App
{
    public partial class NotificationManagerCompat : Java.Lang.Object
    {
        public static NotificationManagerCompat From(Context context) => new NotificationManagerCompat();
        public bool AreNotificationsEnabled() => Phone.Current.NotificationsEnabled;
    }
}

namespace AndroidX.Core.Content
{
    public partial class FileProvider : Java.Lang.Object
    {
        public static Android.Net.Uri GetUriForFile(Context context, string authority, Java.IO.File file)
        {
            // The URI is built from the file name alone. Android's FileProvider builds it from a
            // configured root name plus the relative path, and throws for a file outside its
            // configured roots.
            var uri = "content://" + authority + "/" + System.IO.Path.GetFileName(file.AbsolutePath);
            Phone.Current.SharedFiles[uri] = file.AbsolutePath;
            return Android.Net.Uri.Parse(uri);
        }
    }
}
