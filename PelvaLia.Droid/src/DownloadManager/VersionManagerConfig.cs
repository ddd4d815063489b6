/*
 * Holds one shared Android Context that Init stores; every helper here reads it, so Init must run
 * before any of them.
 */
using Android.Content;
namespace PelvaLia.Droid.DownloadManager
{
    /// <summary>
    /// 版本更新管理初始化
    /// </summary>
    public static class VersionManagerConfig
    {
        /// <summary>
        /// 上下文
        /// </summary>
        public static Context Context { get; set; }
        public static void Init(Context activity)
        {
            Context = activity;
        }
    }
}
