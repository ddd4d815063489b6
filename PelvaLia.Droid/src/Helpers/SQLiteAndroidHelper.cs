/*
 * Opens a new async SQLite connection on each call, always to the same PelvaLia.db3 file in
 * app-private storage.
 */
using System.IO;
using PelvaLia.Interfaces;
using SQLite;

namespace PelvaLia.Droid.Helpers
{
    /// <summary>
    /// 本地数据库：应用私有目录下的文件
    /// </summary>
    public class SQLiteAndroidHelper : ISQLiteHelper
    {
        public SQLiteAsyncConnection GetAsyncConnection()
        {
            var path = Path.Combine(Android.App.Application.Context.FilesDir.AbsolutePath, "PelvaLia.db3");
            return new SQLiteAsyncConnection(path);
        }
    }
}
