using PelvaLia.Droid.DownloadManager;
using PelvaLia.Droid.Helpers;
using Xamarin.Forms;

// 平台实现注册：共享代码通过 DependencyService.Get<T>() 获取
[assembly: Dependency(typeof(ToasterAndroidHelper))]
[assembly: Dependency(typeof(AndroidOpenSettingHelper))]
[assembly: Dependency(typeof(AppMarketManager))]
[assembly: Dependency(typeof(BaseUrlAndroidHelper))]
[assembly: Dependency(typeof(JPushHelper))]
[assembly: Dependency(typeof(NotificationAndroidHelper))]
[assembly: Dependency(typeof(PlacemarkHelper))]
[assembly: Dependency(typeof(QuitAPPAndroidHelper))]
[assembly: Dependency(typeof(VersionAndroidHelper))]
[assembly: Dependency(typeof(SQLiteAndroidHelper))]
[assembly: Dependency(typeof(VersionManager))]
[assembly: Dependency(typeof(AndroidDownloadManager))]
