/*
 * Reports the installed version code and handles APK update, the downloaded-file check and
 * install.
 */
namespace PelvaLia.Interfaces
{
    public interface IVersionManager
    {
        int VersionCode { get; }

        void Update(string apkurl);

        /// <summary>
        /// Returns whether the APK for apkurl has already been downloaded; as an out parameter,
        /// apkPath is assigned on every return.
        /// </summary>
        bool CheckCurrentVersionAPKIsDownload(string apkurl, out string apkPath);

        void InstallApk(string apkPath);
    }
}
