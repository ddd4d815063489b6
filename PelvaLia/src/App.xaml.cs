/*
 * Sets up the app at launch and picks its first page. The constructor registers a component
 * license, starts creating the local SQLite tables in the background, loads the JSON translations,
 * and subscribes to push-navigation and logout messages. It then chooses the privacy-consent page,
 * the login page or the main page from the stored preferences and login state. OnStart starts
 * analytics and crash reporting, runs the version check, the sync retry and the expired-data
 * cleanup, and warns when there is no internet; OnResume repeats that warning. Whenever a "Logout"
 * message arrives, the login page replaces the main page.
 */
using FormsToolkit;
using I18NPortable;
using I18NPortable.JsonReader;
using Microsoft.AppCenter;
using Microsoft.AppCenter.Analytics;
using Microsoft.AppCenter.Crashes;
using Newtonsoft.Json;
using PelvaLia.Controls;
using PelvaLia.Helpers;
using PelvaLia.Models;
using PelvaLia.Services;
using PelvaLia.Views;
using PelvaLia.Views.Messages;
using PelvaLia.Views.Shared;
using System;
using System.Diagnostics;
using System.Reflection;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Application = Xamarin.Forms.Application;

namespace PelvaLia
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class App : Application
    {
        /// <summary>
        /// 屏幕宽高
        /// </summary>
        public static double ScreenWidth;
        public static double ScreenHeight;

        public App()
        {
            Stopwatch sw = new Stopwatch();
            sw.Start();

            InitializeComponent();

            //需要注册了相应控件之后才能使用
            Syncfusion.Licensing.SyncfusionLicenseProvider.RegisterLicense("YOUR_SYNCFUSION_LICENSE_KEY");

            //创建本地SQLite数据库表
            Task.Run(() => SqliteHelper.Current.CreateOrUpdateAllTablesAsync());
            //加载本地化资源
            InitializeLocaleResources();
            //监听通知跳转事件
            SubscribeNavigateNotification();
            SubscribeLogout();

            // The checks run in this order, so consent comes before login: a user who has not
            // agreed sees StartingPage even when a login is stored, and only a logged-in user who
            // has agreed reaches MainPage inside a CustomNavigationPage.
            if (!AppPreferences.AgreePrivacyClause)
            {
                //没有同意隐私条款，默认进入StartingPage首次启动欢迎界面
                Current.MainPage = new StartingPage();
            }
            else if (!IdentityService.IsLogin())
            {
                //未登录跳转到LoginPage界面
                Current.MainPage = new LoginPage();
            }
            else
            {
                //已登录跳转MainPage界面
                Current.MainPage = new CustomNavigationPage(new MainPage());
            }

            sw.Stop();
            // The elapsed time covers only the synchronous startup work; the table creation
            // started with Task.Run is not awaited and may still be running when this is logged.
            LoggerHelper.Current.Debug($"App start ElapsedMilliseconds :{sw.ElapsedMilliseconds},ThreadID:{System.Threading.Thread.CurrentThread.ManagedThreadId.ToString()}");
        }

        protected override async void OnStart()
        {
            AppCenter.Start("android=YOUR_ANDROID_APPCENTER_SECRET;ios=YOUR_IOS_APPCENTER_SECRET;",
                   typeof(Analytics), typeof(Crashes));
            if (!AppCenter.Configured)
            {
                AppCenter.LogLevel = LogLevel.Debug;
            }
            AppCenterLog.Info("AppCenterDemo", "test");


            //检查新版APP，仅Android包升级
            Task.Run(() => SystemService.CheckVersionOnStart());

            //执行数据同步重试任务
            DataSyncService.RetryUploadDataToServer();
            //清理过期本地数据(已成功同步的工单以及超时未完成的工单数据)
            DataSyncService.CleanUpExpiredData();

            //网络状态是否可用
            if (Connectivity.NetworkAccess != NetworkAccess.Internet)
            {
                // The toast text comes from the JSON resources that InitializeLocaleResources
                // loads in the constructor, which runs before OnStart.
                ToastHelper.Current.SendToast(I18N.Current["NetworkConnectionUnavailable"]);
            }
    
        }

        protected override void OnSleep()
        {
        }

        protected override void OnResume()
        {
            //网络状态是否可用
            if (Connectivity.NetworkAccess != NetworkAccess.Internet)
            {
                ToastHelper.Current.SendToast(I18N.Current["NetworkConnectionUnavailable"]);
            }
        }

        /// <summary>
        /// 从json文件中加载命名资源到内存中
        /// 注意资源文件需指定生成操作为EmbeddedResource
        /// </summary>
        private void InitializeLocaleResources()
        {
            Stopwatch sw = new Stopwatch();
            sw.Start();

            var assembly = typeof(App)
                .GetTypeInfo()
                .Assembly;
            // Falls back to "zh-cn" when no user language is stored or the stored value is empty;
            // a stored value such as "en-us" replaces it as the fallback locale given to the I18N
            // setup below.
            var defaultLanguage = "zh-cn";
            if (!string.IsNullOrEmpty(AppPreferences.UserLanguage))
            {
                defaultLanguage = AppPreferences.UserLanguage;
            }

            //释放之前的资源
            I18N.Current.Dispose();

            //init i18n engine with specific assembly and translation classes, the folder "LocalResources" should be in the assembly manifest.
            I18N.Current = new I18N()
                    .SetResourcesFolder("LocalResources")
                    .AddLocaleReader(new JsonKvpReader(), ".json")
                    .SetNotFoundSymbol("")
                    .SetFallbackLocale(defaultLanguage)
                    .Init(assembly);

            sw.Stop();
            LoggerHelper.Current.Debug("InitializeLocaleResources ElapsedMilliseconds :" + sw.ElapsedMilliseconds.ToString());
        }

        //监听通知跳转事件
        //由于前台收到通知不显示通知栏，为了尽快体验通知的实时性推送，可以在前台收到通知时实时监听转跳到指定详情界面
        private void SubscribeNavigateNotification()
        {
            MessagingService.Current.Subscribe<string>("NavigateNotification", async (m, args) =>
            {
                //解决极光推送
                //App还没起来，监听已被响应导致报空
                await Task.Delay(1000);
                // The null-conditional access covers a message that arrives before MainPage has
                // been set; the one-second delay gives startup time to set it, and if it is still
                // null the notification is dropped.
                var navigation = Current?.MainPage?.Navigation;

                if (navigation == null)//尚未完成加载
                {
                    return;
                }
                Page page = null;
                // The message payload is a JSON string; only Message notifications build a
                // MessageDetailPage, while Update and any other type return without navigating, so
                // the page in use is not interrupted.
                CustomNotification model = JsonConvert.DeserializeObject<CustomNotification>(args);

                if (model != null)
                {
                    switch (model.NotificationType)
                    {
                        case NotificationType.Message:
                            page = new MessageDetailPage(new MobileBaseMessageEntity { Title = model.Title, MessageKey = model.ID, PushType = model.PushMessageType });
                            break;
                        case NotificationType.Update:
                        default:
                            //页面正在正常使用，暂时不做升级页面转跳
                            return;
                    }
                }

                await NavigationHelper.PushAsync(navigation, page);
            });
        }

        private void SubscribeLogout()
        {
            MessagingService.Current.Subscribe("Logout", (m) =>
            {
                LoggerHelper.Current.Info("由于Token无效，收到退出事件!");
                //清除本地Token等Cache，并跳转到登录页面
                IdentityService.Logout();
                // Replacing MainPage discards the current navigation stack, so the user cannot go
                // back to pages that were opened under the invalid token.
                Current.MainPage = new LoginPage();
            });
        }
    }
}
