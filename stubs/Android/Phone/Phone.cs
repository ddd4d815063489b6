// Stand-in for the Android device itself: the state the phone stand-in's APIs read and the logs they write.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Plugin.Fingerprint.Abstractions;

namespace Android.Stubs
{
    /// <summary>A pending alert, action sheet or prompt, answered by the person holding the phone.</summary>
    public sealed partial class PhoneDialog
    {
        /// <summary>
        /// Holds the state of a pretend Android device, which the other stubs read and write. Its
        /// lists record toasts, intents, notifications and dialogs, and the Event callback reports
        /// each of these as it happens. Activity lifecycle calls, broadcasts and dialog answers run
        /// on the phone's main UiThread.
        /// </summary>
        public string Kind { get; set; }
        public string Title { get; set; }
        public string Message { get; set; }
        public List<string> Buttons { get; } = new List<string>();
        internal Func<string, bool> Answer { get; set; }
        public override string ToString() => $"[{Kind}] {Title}{(string.IsNullOrEmpty(Message) ? "" : ": " + Message)} {{{string.Join(" | ", Buttons)}}}";
    }

    public sealed partial class Phone
    {
        static Phone current;
        public static Phone Current => current ??= new Phone(Path.Combine(Directory.GetCurrentDirectory(), "device-data"));

        /// <summary>Switches the phone off and gives a fresh one over <paramref name="dataDir"/> (kept files stay).</summary>
        public static Phone Reset(string dataDir)
        {
            current?.Shutdown();
            current = new Phone(dataDir);
            return current;
        }

        readonly object gate = new object();

        public Phone(string dataDir)
        {
            DataDir = Path.GetFullPath(dataDir);
            foreach (var d in new[] { FilesDir, CacheDir, ExternalFilesDir }) Directory.CreateDirectory(d);
            Main = new UiThread(OnUncaught);
            AppContext = new Application();
            InstalledPackages.Add(PackageName);
        }

        public UiThread Main { get; }
        public Context AppContext { get; }
        public PackageManager PackageManager { get; } = new PackageManager();
        /// <summary>
        /// The process id is fixed, whereas Android gives each process its own.
        /// </summary>
        public int Pid { get; } = 4242;

        public string DataDir { get; }
        public string FilesDir => Path.Combine(DataDir, "files");
        public string CacheDir => Path.Combine(DataDir, "cache");
        public string ExternalFilesDir => Path.Combine(DataDir, "external");

        public string PackageName { get; set; } = "com.pelvalia.droid";
        public string VersionName { get; set; } = "2.0.0";
        public int VersionCode { get; set; } = 200;
        public List<string> InstalledPackages { get; } = new List<string>();
        public string DeviceName { get; set; } = "Android Phone";
        public string OsVersion { get; set; } = "11";
        public int SdkInt { get; set; } = 30;
        public bool NotificationsEnabled { get; set; } = true;

        public bool NetworkOn { get; set; } = true;
        public bool WifiOn { get; set; } = true;
        /// <summary>Location services (the GPS and network location providers).</summary>
        public bool GpsOn { get; set; } = true;
        public bool LocationPermitted { get; set; } = true;
        /// <summary>The current fix; null when the phone has none.</summary>
        public Xamarin.Essentials.Location Location { get; set; } = new Xamarin.Essentials.Location(31.2304, 121.4737);
        /// <summary>The geocoder's table: the placemarks nearest a point are returned.</summary>
        public List<Xamarin.Essentials.Placemark> Geocoder { get; } = new List<Xamarin.Essentials.Placemark>
        {
            new Xamarin.Essentials.Placemark { CountryName = "中国", CountryCode = "CN", AdminArea = "上海市", FeatureName = "人民广场", Location = new Xamarin.Essentials.Location(31.2304, 121.4737) },
        };
        public string Clipboard { get; set; }

        public FingerprintAvailability FingerprintAvailability { get; set; } = FingerprintAvailability.Available;
        /// <summary>What the next fingerprint scan gives.</summary>
        public FingerprintAuthenticationResultStatus NextFingerprintScan { get; set; } = FingerprintAuthenticationResultStatus.Succeeded;
        public List<AuthenticationRequestConfiguration> FingerprintRequests { get; } = new List<AuthenticationRequestConfiguration>();

        public List<string> Toasts { get; } = new List<string>();
        public List<Intent> StartedIntents { get; } = new List<Intent>();
        public List<Intent> InstallRequests { get; } = new List<Intent>();
        public List<NotificationChannel> Channels { get; } = new List<NotificationChannel>();
        public List<string> Notifications { get; } = new List<string>();
        public List<PhoneDialog> Dialogs { get; } = new List<PhoneDialog>();
        /// <summary>Content URIs handed out by FileProvider, mapped to their files.</summary>
        public Dictionary<string, string> SharedFiles { get; } = new Dictionary<string, string>();
        public Dictionary<int, string> PushAliases { get; } = new Dictionary<int, string>();
        public string PushRegistrationId { get; set; }
        readonly List<KeyValuePair<BroadcastReceiver, IntentFilter>> receivers = new List<KeyValuePair<BroadcastReceiver, IntentFilter>>();

        public Activity CurrentActivity { get; private set; }
        public bool Killed { get; private set; }
        public Exception CrashException { get; private set; }

        /// <summary>Things worth telling the person: (kind, text), e.g. ("toast", "Saved").</summary>
        public event Action<string, string> Event;
        public void Report(string kind, string text) => Event?.Invoke(kind, text);

        // --- process ---
        public void KillProcess()
        {
            if (Killed) return;
            Killed = true;
            Main.Stop();
            Report("killed", "process killed");
        }

        void OnUncaught(Exception ex)
        {
            if (Killed) return;
            if (Android.Runtime.AndroidEnvironment.RaiseUnhandled(ex)) { Report("exception", ex.GetType().Name + ": " + ex.Message); return; }
            CrashException = ex;
            Report("crash", ex.ToString());
            KillProcess();
        }

        void Shutdown()
        {
            var activity = CurrentActivity;
            if (activity != null && !Killed) { try { Main.Invoke(() => activity.Dispose()); } catch { } }
            Main.Stop();
        }

        // --- activities ---
        /// <summary>Cold start of an activity: OnCreate, OnStart, OnResume on the main thread.</summary>
        public void Launch(Type activityType, Intent intent = null) => Main.Post(() => LaunchNow(activityType, intent));

        void LaunchNow(Type activityType, Intent intent)
        {
            var activity = (Activity)Activator.CreateInstance(activityType);
            activity.Intent = intent ?? new Intent(Intent.ActionMain) { ComponentType = activityType };
            CurrentActivity = activity;
            activity.PerformCreate(null);
            activity.PerformStart();
            activity.PerformResume();
        }

        /// <summary>Home button and back again: OnPause, OnStop; later OnRestart, OnStart, OnResume.</summary>
        public void Background() => Main.Post(() => { var a = CurrentActivity; if (a == null) return; a.PerformPause(); a.PerformStop(); });
        public void Foreground() => Main.Post(() => { var a = CurrentActivity; if (a == null) return; a.PerformRestart(); a.PerformStart(); a.PerformResume(); });

        internal void FinishActivity(Activity activity)
        {
            activity.PerformPause();
            activity.PerformStop();
            activity.PerformDestroy();
            if (CurrentActivity == activity) CurrentActivity = null;
            Report("finished", activity.GetType().Name + " finished");
        }

        public void StartActivity(Context from, Intent intent)
        {
            lock (gate) StartedIntents.Add(intent);
            if (intent.ComponentType != null && typeof(Activity).IsAssignableFrom(intent.ComponentType))
            {
                var top = CurrentActivity;
                // A running activity of the same type gets OnNewIntent here whatever the intent's
                // flags are, whereas Android does this only for singleTop launches or matching
                // flags, and otherwise starts a new instance.
                if (top != null && top.GetType() == intent.ComponentType && !top.IsFinishing)
                    Main.Post(() => { top.PerformPause(); top.PerformNewIntent(intent); top.PerformResume(); });
                else
                    Launch(intent.ComponentType, intent);
                return;
            }
            if (intent.Package != null && !InstalledPackages.Contains(intent.Package))
                throw new ActivityNotFoundException("No Activity found to handle " + intent);
            if (intent.Type == "application/vnd.android.package-archive")
            {
                lock (gate) InstallRequests.Add(intent);
                Report("install", intent.Data?.ToString());
            }
            Report("intent", intent.ToString());
        }

        // --- broadcasts ---
        internal void RegisterReceiver(BroadcastReceiver receiver, IntentFilter filter) { lock (gate) receivers.Add(new KeyValuePair<BroadcastReceiver, IntentFilter>(receiver, filter)); }
        internal void UnregisterReceiver(BroadcastReceiver receiver) { lock (gate) receivers.RemoveAll(r => r.Key == receiver); }

        /// <summary>Delivers the intent to every registered receiver whose filter has its action, on the main thread.</summary>
        public int Broadcast(Intent intent)
        {
            List<BroadcastReceiver> hits;
            // Receivers are matched by action alone here, whereas Android's intent filters also
            // check categories and data.
            lock (gate) hits = receivers.Where(r => r.Value.HasAction(intent.Action)).Select(r => r.Key).ToList();
            foreach (var r in hits) Main.Post(() => r.OnReceive(AppContext, intent));
            return hits.Count;
        }

        // --- system services and logs ---
        public Java.Lang.Object GetSystemService(string name)
        {
            switch (name)
            {
                case Context.NotificationService: return new NotificationManager();
                case Context.LocationService: return new Android.Locations.LocationManager();
                default: return null;
            }
        }

        internal void AddChannel(NotificationChannel channel)
        {
            lock (gate) { Channels.RemoveAll(c => c.Id == channel.Id); Channels.Add(channel); }
        }

        public void AddNotification(string text) { lock (gate) Notifications.Add(text); Report("notification", text); }

        internal void ShowToast(string text)
        {
            lock (gate) Toasts.Add(text);
            Report("toast", text);
        }

        public void AddDialog(PhoneDialog dialog)
        {
            lock (gate) Dialogs.Add(dialog);
            Report(dialog.Kind, dialog.ToString());
        }

        /// <summary>Answers the oldest pending dialog with the button whose text is given; false if none fits.</summary>
        public bool AnswerDialog(string button)
        {
            PhoneDialog dialog;
            lock (gate) dialog = Dialogs.FirstOrDefault(d => d.Buttons.Any(b => string.Equals(b, button, StringComparison.OrdinalIgnoreCase))) ?? Dialogs.FirstOrDefault(d => d.Kind == "prompt");
            if (dialog == null) return false;
            var ok = Main.Invoke(() => dialog.Answer(button));
            if (ok) lock (gate) Dialogs.Remove(dialog);
            return ok;
        }

        public IList<PhoneDialog> PendingDialogs() { lock (gate) return Dialogs.ToList(); }
    }
}
