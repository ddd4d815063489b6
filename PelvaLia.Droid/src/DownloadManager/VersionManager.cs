/*
 * Updates the app by downloading an APK through the registered IDownloadManager and opening the
 * system installer. Update makes the manager name the file after the MD5 of its URL. That lets
 * CheckCurrentVersionAPKIsDownload find an earlier download at the same path.
 * VersionManagerConfig.Context must be set before any member runs.
 */
using System.IO;
using Android.Content;
using AndroidX.Core.Content;
using FormsToolkit;
using PelvaLia.Helpers;
using PelvaLia.Interfaces;
using Xamarin.Forms;

namespace PelvaLia.Droid.DownloadManager
{
    /// <summary>
    /// 版本更新：下载APK到下载目录，完成后通知并请求安装
    /// </summary>
    public class VersionManager : IVersionManager
    {
        private static Context Context => VersionManagerConfig.Context;

        public int VersionCode => Context.PackageManager.GetPackageInfo(Context.PackageName, 0).VersionCode;

        public void Update(string apkurl)
        {
            var downloadManager = DependencyService.Get<IDownloadManager>();
            // Replaces the callback on the manager that DependencyService returns, which affects
            // every later Start on that manager.
            downloadManager.PathNameForDownloadedFile = file => GetApkPath(file.Url);
            var downloadFile = downloadManager.CreateDownloadFile(apkurl);
            // Runs on the UI thread, because DownloadFile posts its notifications there.
            downloadFile.PropertyChanged += (sender, e) =>
            {
                if (e.PropertyName != nameof(IDownloadFile.Status))
                    return;
                if (downloadFile.Status == DownloadFileStatus.COMPLETED)
                {
                    MessagingService.Current.SendMessage("DownloadCompleted");
                    InstallApk(downloadFile.DestinationPathName);
                }
                else if (downloadFile.Status == DownloadFileStatus.FAILED)
                {
                    LoggerHelper.Current.Error("APK download failed: " + downloadFile.StatusDetails);
                }
            };
            downloadManager.Start(downloadFile);
        }

        public bool CheckCurrentVersionAPKIsDownload(string apkurl, out string apkPath)
        {
            apkPath = GetApkPath(apkurl);
            // An unfinished download lives under a ".download" name, so it does not count here.
            return File.Exists(apkPath);
        }

        public void InstallApk(string apkPath)
        {
            var uri = FileProvider.GetUriForFile(Context, Context.PackageName + ".fileprovider", new Java.IO.File(apkPath));
            var intent = new Intent(Intent.ActionView);
            intent.SetDataAndType(uri, "application/vnd.android.package-archive");
            // The read grant lets the installer open the content URI; NewTask is needed when
            // Context is not an Activity.
            intent.AddFlags(ActivityFlags.GrantReadUriPermission | ActivityFlags.NewTask);
            Context.StartActivity(intent);
        }

        /// <summary>
        /// 同一下载地址对应同一文件
        /// </summary>
        private static string GetApkPath(string apkurl)
        {
            var directory = Context.GetExternalFilesDir(Android.OS.Environment.DirectoryDownloads).AbsolutePath;
            return Path.Combine(directory, EncryptHelper.GetMD5(apkurl) + ".apk");
        }
    }
}
