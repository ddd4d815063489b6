// Stand-in for Xamarin.Forms' Android platform: Forms.Init (platform services, device info, resources, dialogs).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Android.Content;
using Android.OS;
using Android.Stubs;
using Xamarin.Forms.Internals;

namespace Xamarin.Forms
{
    public static partial class Forms
    {
        /// <summary>
        /// Sets up Forms against the phone object instead of a real device. Init installs platform
        /// services, fixed screen figures and plain resources, and it routes page alerts, action
        /// sheets and prompts into the phone's dialog queue, where each one waits for AnswerDialog.
        /// </summary>
        static readonly object dialogs = new object();
        public static bool IsInitialized { get; private set; }
        public static Context Context { get; private set; }

        public static void Init(Context activity, Bundle bundle)
        {
            Context = activity;
            var phone = Phone.Current;
            Device.PlatformServices = new PhonePlatformServices(phone);
            Device.Info = new PhoneDeviceInfo();
            // The idiom is always Phone here, whereas Forms on Android picks Phone or Tablet from
            // the device's screen.
            Device.SetIdiom(TargetIdiom.Phone);
            Device.SetFlowDirection(FlowDirection.LeftToRight);
            DependencyService.Register<ISystemResourcesProvider, PhoneResourcesProvider>();
            SubscribeDialogs(phone);
            IsInitialized = true;
        }

        static void SubscribeDialogs(Phone phone)
        {
            MessagingCenter.Unsubscribe<Page, AlertArguments>(dialogs, Page.AlertSignalName);
            MessagingCenter.Unsubscribe<Page, ActionSheetArguments>(dialogs, Page.ActionSheetSignalName);
            MessagingCenter.Unsubscribe<Page, PromptArguments>(dialogs, Page.PromptSignalName);
            // No Android dialog is shown: each alert becomes a queued PhoneDialog, and its task
            // completes only when that dialog is answered.
            MessagingCenter.Subscribe<Page, AlertArguments>(dialogs, Page.AlertSignalName, (page, a) =>
            {
                var d = new PhoneDialog { Kind = "alert", Title = a.Title, Message = a.Message };
                if (a.Accept != null) d.Buttons.Add(a.Accept);
                if (a.Cancel != null) d.Buttons.Add(a.Cancel);
                d.Answer = b =>
                {
                    if (a.Accept != null && string.Equals(b, a.Accept, StringComparison.OrdinalIgnoreCase)) a.SetResult(true);
                    else if (string.Equals(b, a.Cancel, StringComparison.OrdinalIgnoreCase)) a.SetResult(false);
                    else return false;
                    return true;
                };
                phone.AddDialog(d);
            });
            MessagingCenter.Subscribe<Page, ActionSheetArguments>(dialogs, Page.ActionSheetSignalName, (page, a) =>
            {
                var d = new PhoneDialog { Kind = "sheet", Title = a.Title };
                if (a.Destruction != null) d.Buttons.Add(a.Destruction);
                d.Buttons.AddRange(a.Buttons ?? Enumerable.Empty<string>());
                if (a.Cancel != null) d.Buttons.Add(a.Cancel);
                d.Answer = b =>
                {
                    var hit = d.Buttons.FirstOrDefault(x => string.Equals(x, b, StringComparison.OrdinalIgnoreCase));
                    if (hit == null) return false;
                    a.SetResult(hit);
                    return true;
                };
                phone.AddDialog(d);
            });
            MessagingCenter.Subscribe<Page, PromptArguments>(dialogs, Page.PromptSignalName, (page, a) =>
            {
                var d = new PhoneDialog { Kind = "prompt", Title = a.Title, Message = a.Message };
                d.Buttons.Add(a.Accept);
                d.Buttons.Add(a.Cancel);
                // The cancel button cancels, the accept button keeps the initial value; any other text is what the person typed.
                d.Answer = b =>
                {
                    a.SetResult(string.Equals(b, a.Cancel, StringComparison.OrdinalIgnoreCase) ? null
                        : string.Equals(b, a.Accept, StringComparison.OrdinalIgnoreCase) ? a.InitialValue ?? "" : b);
                    return true;
                };
                phone.AddDialog(d);
            });
        }
    }

    sealed class PhoneResourcesProvider : ISystemResourcesProvider
    {
        public IResourceDictionary GetSystemResources()
        {
            // Each of the six system styles is an empty Label style with no setters, unlike Forms
            // on Android, which gives them the platform's text sizes and colours.
            var rd = new ResourceDictionary();
            foreach (var key in new[] { Device.Styles.TitleStyleKey, Device.Styles.SubtitleStyleKey, Device.Styles.BodyStyleKey,
                Device.Styles.ListItemTextStyleKey, Device.Styles.ListItemDetailTextStyleKey, Device.Styles.CaptionStyleKey })
                rd[key] = new Style(typeof(Label));
            return rd;
        }
    }

    sealed class PhoneDeviceInfo : DeviceInfo
    {
        public PhoneDeviceInfo() { CurrentOrientation = DeviceOrientation.Portrait; }
        /// <summary>
        /// These screen figures are fixed, whereas Forms reads them from the device.
        /// </summary>
        public override Size PixelScreenSize => new Size(1080, 2340);
        public override Size ScaledScreenSize => new Size(360, 780);
        public override double ScalingFactor => 3;
    }

    sealed class PhoneTicker : Ticker
    {
        readonly UiThread main;
        Timer timer;
        // Headless: animations finish at once (as with animations switched off in the system settings).
        public PhoneTicker(UiThread main) { this.main = main; }
        public override bool SystemEnabled => false;
        protected override void EnableTimer() => timer = new Timer(_ => main.Post(() => SendSignals()), null, 16, 16);
        protected override void DisableTimer() { timer?.Dispose(); timer = null; }
    }

    sealed class PhonePlatformServices : IPlatformServices
    {
        static readonly HttpClient http = new HttpClient();
        readonly Phone phone;
        public PhonePlatformServices(Phone phone) { this.phone = phone; }

        public bool IsInvokeRequired => !phone.Main.IsCurrentThread;
        /// <summary>
        /// The theme is always Light here, whereas Forms on Android follows the system's night
        /// mode.
        /// </summary>
        public OSAppTheme RequestedTheme => OSAppTheme.Light;
        public string RuntimePlatform => Device.Android;
        public void BeginInvokeOnMainThread(Action action) => phone.Main.Post(action);
        public Ticker CreateTicker() => new PhoneTicker(phone.Main);
        public Assembly[] GetAssemblies() => AppDomain.CurrentDomain.GetAssemblies();

        public string GetHash(string input) => GetMD5Hash(input);
        public string GetMD5Hash(string input)
        {
            using (var md5 = MD5.Create())
                return string.Concat(md5.ComputeHash(Encoding.UTF8.GetBytes(input)).Select(b => b.ToString("x2")));
        }

        /// <summary>
        /// Every name gives Color.Default here, whereas Forms on Android resolves the platform's
        /// named colours.
        /// </summary>
        public Color GetNamedColor(string name) => Color.Default;

        public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes)
        {
            if (useOldSizes)
                switch (size) { case NamedSize.Micro: return 10; case NamedSize.Small: return 12; case NamedSize.Medium: return 14; case NamedSize.Large: return 18; }
            switch (size)
            {
                case NamedSize.Micro: return 10;
                case NamedSize.Small: return 14;
                case NamedSize.Medium: return 18;
                case NamedSize.Large: return 22;
                case NamedSize.Body: return 16;
                case NamedSize.Caption: return 12;
                case NamedSize.Header: return 14;
                case NamedSize.Subtitle: return 16;
                case NamedSize.Title: return 24;
                default:
                    if (targetElementType != null && (typeof(Entry).IsAssignableFrom(targetElementType) || typeof(Editor).IsAssignableFrom(targetElementType)
                        || typeof(SearchBar).IsAssignableFrom(targetElementType))) return 18;
                    return 14;
            }
        }

        public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint)
        {
            // No native view is measured here: the size is 100 by 20, clipped to the constraints,
            // so a width constraint of 80 with an infinite height gives 80 by 20.
            double w = double.IsInfinity(widthConstraint) ? 100 : Math.Min(widthConstraint, 100);
            double h = double.IsInfinity(heightConstraint) ? 20 : Math.Min(heightConstraint, 20);
            return new SizeRequest(new Size(w, h));
        }

        public async Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken)
        {
            if (uri.IsFile) return File.OpenRead(uri.LocalPath);
            var response = await http.GetAsync(uri, cancellationToken).ConfigureAwait(false);
            response.EnsureSuccessStatusCode();
            return await response.Content.ReadAsStreamAsync().ConfigureAwait(false);
        }

        public IIsolatedStorageFile GetUserStoreForApplication() => new PhoneStorage(phone.FilesDir);

        public void OpenUriAction(Uri uri) => phone.StartActivity(phone.AppContext, new Intent(Intent.ActionView, Android.Net.Uri.Parse(uri.ToString())).AddFlags(ActivityFlags.NewTask));

        public void StartTimer(TimeSpan interval, Func<bool> callback)
        {
            void Tick() { if (callback()) phone.Main.PostDelayed(Tick, interval); }
            phone.Main.PostDelayed(Tick, interval);
        }

        public void QuitApplication()
        {
            phone.Report("quit", "application quit");
            phone.CurrentActivity?.Finish();
        }
    }

    sealed class PhoneStorage : IIsolatedStorageFile
    {
        readonly string root;
        public PhoneStorage(string root) { this.root = root; }
        string Full(string path) => Path.Combine(root, path);
        public Task CreateDirectoryAsync(string path) { Directory.CreateDirectory(Full(path)); return Task.CompletedTask; }
        public Task<bool> GetDirectoryExistsAsync(string path) => Task.FromResult(Directory.Exists(Full(path)));
        public Task<bool> GetFileExistsAsync(string path) => Task.FromResult(File.Exists(Full(path)));
        public Task<DateTimeOffset> GetLastWriteTimeAsync(string path) => Task.FromResult(new DateTimeOffset(File.GetLastWriteTimeUtc(Full(path))));
        public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access) => Task.FromResult<Stream>(File.Open(Full(path), mode, access));
        public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access, FileShare share) => Task.FromResult<Stream>(File.Open(Full(path), mode, access, share));
    }
}
