/*
 * Hosts the Xamarin.Forms app on Android and connects JPush push notifications to it. OnCreate
 * sets the layouts, registers a broadcast receiver for JPush actions, starts the plugins and
 * Forms, and loads App. It then passes any notification payload in the launch intent to the Forms
 * side as a "NavigateNotification" message. OnNewIntent does the same for intents that reach the
 * already running single-top activity. The receiver field is set in InitPushNotification and
 * released in OnDestroy. Unhandled Java-side exceptions are reported to App Center, logged and
 * announced with a toast, and then the app is left to crash.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Android;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Widget;
using AndroidX.Core.App;
using FormsToolkit;
using Microsoft.AppCenter.Crashes;
using Newtonsoft.Json;
using Plugin.CurrentActivity;
using Plugin.Fingerprint;
using PelvaLia.Droid.DownloadManager;
using PelvaLia.Droid.Helpers;
using PelvaLia.Droid.Receiver;
using PelvaLia.Helpers;
using PelvaLia.Models;
using Rg.Plugins.Popup;
using FFImageLoading.Forms.Platform;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using CN.Jpush.Android.Api;

namespace PelvaLia.Droid
{
    /// <summary>
    /// SingleTop sends a relaunch that finds this activity on top to OnNewIntent instead of
    /// creating a second instance. The ConfigurationChanges flags stop a rotation or screen resize
    /// from recreating the activity.
    /// </summary>
    [Activity(
           Label = "亿贝管家",
           Icon = "@drawable/icon",
           Theme = "@style/MainTheme",
           LaunchMode = Android.Content.PM.LaunchMode.SingleTop,
           ConfigurationChanges = Android.Content.PM.ConfigChanges.ScreenSize | Android.Content.PM.ConfigChanges.Orientation
       )]
    public class MainActivity : FormsAppCompatActivity
    {
        #region 注册推送与处理

        /// <summary>
        /// 当应用程序打开时
        /// </summary>
        /// <param name="savedInstanceState"></param>
        protected override void OnCreate(Bundle savedInstanceState)
        {
            // Both layout resources must be set before base.OnCreate, because the base activity
            // reads them when it sets up the Forms chrome.
            TabLayoutResource = Resource.Layout.Tabbar;
            ToolbarResource = Resource.Layout.Toolbar;
            base.OnCreate(savedInstanceState);

            InitPushNotification();
            SettingDefaultLanguage();

            // CrossCurrentActivity must be initialised before the fingerprint resolver is used,
            // because the resolver lambda reads the current activity each time it is called.
            CrossCurrentActivity.Current.Init(this, savedInstanceState);
            CrossFingerprint.SetCurrentActivityResolver(() => CrossCurrentActivity.Current.Activity);
            Popup.Init(this);
            CachedImageRenderer.Init(true);
            //版本增量管理器初始化，检测更新：
            VersionManagerConfig.Init(this);
            // Xamarin.Essentials and Forms must both be initialised before LoadApplication builds
            // App.
            Platform.Init(this, savedInstanceState);
            Forms.Init(this, savedInstanceState);

            LoadApplication(new App());
            // Runs after LoadApplication, so the App instance exists when the notification message
            // is sent.
            HandleNotificationOpened();
            CheckNotifyActivity();
            Window.AddFlags(Android.Views.WindowManagerFlags.TranslucentStatus);

            // Detached again in Dispose, so the handler does not outlive this activity object.
            AndroidEnvironment.UnhandledExceptionRaiser += AndroidEnvironmentUnhandledExceptionRaiser;

            CreateNotificationChannel();
        }

        protected override void OnNewIntent(Intent intent)
        {
            // Any exception from a missing or malformed payload is caught and logged, and the
            // intent still reaches base.OnNewIntent.
            if (intent.Extras != null)
            {
                try
                {
                    //获取极光推送数据
                    var data = intent.GetStringExtra("COM.EXCELLENT.ECOMKEEPER.NOTIFICATIONDATA");
                    var obj = JsonConvert.DeserializeObject<CustomNotification>(data);
                    LoggerHelper.Current.Debug("HandleNotificationOpened：" + data);
                    // Only the NORMAL type is forwarded, and other types are ignored. The raw JSON
                    // string is sent, not the deserialized object.
                    switch (obj.NotificationType)
                    {
                        case NotificationType.NORMAL: //通用推送通知
                            //发送自定消息到指定页
                            MessagingService.Current.SendMessage("NavigateNotification", data);
                            break;
                    }
                }

                catch (Exception ex)
                {
                    LoggerHelper.Current.Error(ex.ToString());
                }
            }

            base.OnNewIntent(intent);
        }

        #endregion

        #region 生命周期

        public override void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] Android.Content.PM.Permission[] grantResults)
        {
            // Passes permission results to Xamarin.Essentials so its pending permission requests
            // can complete.
            Platform.OnRequestPermissionsResult(requestCode, permissions, grantResults);
            base.OnRequestPermissionsResult(requestCode, permissions, grantResults);
        }

        protected override void OnDestroy()
        {
            // Clearing the field after unregistering makes a repeated OnDestroy skip a second
            // UnregisterReceiver call.
            if (receiver != null)
            {
                UnregisterReceiver(receiver);
                receiver = null;
            }
            base.OnDestroy();
        }

        protected override void Dispose(bool disposing)
        {
            AndroidEnvironment.UnhandledExceptionRaiser -= AndroidEnvironmentUnhandledExceptionRaiser;
            base.Dispose(disposing);
        }

        #endregion

        #region 异常处理

        private void AndroidEnvironmentUnhandledExceptionRaiser(object sender, RaiseThrowableEventArgs e)
        {
            UnhandledExceptionHandler(e.Exception, e);
        }

        private void UnhandledExceptionHandler(Exception ex, RaiseThrowableEventArgs e)
        {
            // Reports the crash to App Center first. A development build also shows the full
            // exception text as a toast.
            Crashes.TrackError(ex);

            if (AppPreferences.CurrentEnvironment == AppEnvironment.Development)
            {
                var toaster = new ToasterAndroidHelper();
                toaster.SendToast(ex.ToString());
            }

            LoggerHelper.Current.Error("UnhandledExceptionHandler---" + ex.ToString());

            // A background thread gets its own Looper so a Toast can be shown off the UI thread.
            // The delayed post quits the looper after 3500 ms, which ends Looper.Loop and the
            // task.
            Task.Run(() =>
            {
                Looper.Prepare();
                var looper = Looper.MyLooper();
                new Handler(looper).PostDelayed(() => looper.Quit(), 3500);
                Toast.MakeText(this, "很抱歉,程序出现异常,即将退出.", ToastLength.Long).Show();
                Looper.Loop();
            });

            // Blocks the throwing thread for 2 s so the toast can appear. Setting Handled to false
            // then lets the runtime continue with the crash.
            Thread.Sleep(2000);
            e.Handled = false;
        }

        #endregion

        #region 推送处理

        /// <summary>
        /// Set only while the activity is alive, between InitPushNotification and OnDestroy.
        /// </summary>
        private NotificationReceiver receiver;

        /// <summary>
        /// 初始化推送通知
        /// </summary>
        private void InitPushNotification()
        {
            // 注册极光推送广播接收器
            IntentFilter filter = new IntentFilter();
            // Covers five JPush actions: opened, received, custom message, registration and
            // connection. The receiver is registered at run time, so it only hears these
            // broadcasts while this activity is registered.
            filter.AddAction("cn.jpush.android.intent.NOTIFICATION_OPENED");
            filter.AddAction("cn.jpush.android.intent.NOTIFICATION_RECEIVED");
            filter.AddAction("cn.jpush.android.intent.MESSAGE_RECEIVED");
            filter.AddAction("cn.jpush.android.intent.REGISTRATION");
            filter.AddAction("cn.jpush.android.intent.CONNECTION");
            receiver = new NotificationReceiver();
            RegisterReceiver(receiver, filter);
            // 初始化极光推送
            JPushInterface.SetDebugMode(true);
            JPushInterface.Init(ApplicationContext);
        }

        /// <summary>
        /// 创建NOTIFY通道
        /// </summary>
        private void CreateNotificationChannel()
        {
            // Notification channels exist only from API 26 on. On older devices this step is
            // skipped.
            if ((int)Build.VERSION.SdkInt >= 26)
            {
                string id = "EcomkeeperXamarinNotifyChannel";
                string description = string.Empty;

                // The same string serves as both the channel id and the name shown to the user,
                // with default importance.
                NotificationChannel channel = new NotificationChannel(id, id, NotificationImportance.Default) { Description = description };
                NotificationManager manager = (NotificationManager)GetSystemService(NotificationService);
                manager.CreateNotificationChannel(channel);
            }
        }
        #endregion

        #region 设置默认语言

        private void SettingDefaultLanguage()
        {
        }
        private void HandleNotificationOpened()
        {
            //获取极光推送数据
            var bundle = Intent.Extras;

            if (bundle != null)
            {
                try
                {
                    // If the key is missing, Get returns null and ToString throws. That exception,
                    // like malformed JSON, is only logged.
                    var data = bundle.Get("COM.EXCELLENT.ECOMKEEPER.NOTIFICATIONDATA").ToString();
                    var obj = JsonConvert.DeserializeObject<CustomNotification>(data);
                    LoggerHelper.Current.Debug("HandleNotificationOpened：" + data);
                    switch (obj.NotificationType)
                    {
                        case NotificationType.NORMAL: //通用推送通知
                            //发送自定消息到指定页
                            MessagingService.Current.SendMessage("NavigateNotification", data);
                            break;
                    }
                }
                catch (Exception ex)
                {
                    LoggerHelper.Current.Error(ex.ToString());
                }
            }

        }

        private void CheckNotifyActivity()
        {
            var notification = NotificationManagerCompat.From(this);
            bool isEnabled = notification.AreNotificationsEnabled();//判断是否开启 
            var toaster = new ToasterAndroidHelper();
        }
        #endregion
    }
}
