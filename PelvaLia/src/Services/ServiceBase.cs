using PelvaLia.Helpers;
using SQLite;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace PelvaLia.Services
{
    /// <summary>
    /// 服务基类：对SqliteHelper.Current.db的通用SQLite操作
    /// </summary>
    public class ServiceBase<T> where T : new()
    {
        protected static SQLiteAsyncConnection Db => SqliteHelper.Current.db;

        public static AsyncTableQuery<T> TableQueryFromSqliteAsync() => Db.Table<T>();

        public static AsyncTableQuery<T2> TableQueryFromSqliteAsync<T2>() where T2 : new() => Db.Table<T2>();

        public static Task<T> GetFromSqliteAsync(object primaryKey) => Db.FindAsync<T>(primaryKey);

        public static Task<List<T>> GetAllFromSqliteAsync() => Db.Table<T>().ToListAsync();

        public static Task<List<T2>> GetAllFromSqliteAsync<T2>() where T2 : new() => Db.Table<T2>().ToListAsync();

        public static Task<int> InsertToSqliteAsync(T entity) => Db.InsertAsync(entity);

        public static Task<int> InsertOrReplaceToSqliteAsync(object entity) => Db.InsertOrReplaceAsync(entity);

        public static Task<int> UpdateToSqliteAsync(T entity) => Db.UpdateAsync(entity);

        public static Task<int> DeleteFromSqliteAsync(object primaryKey) => Db.DeleteAsync<T>(primaryKey);

        public static Task<int> DeleteFromSqliteAsync<T2>(object primaryKey) => Db.DeleteAsync<T2>(primaryKey);

        /// <summary>
        /// 批量新增或更新（按主键）
        /// </summary>
        public static Task BatchUpdateToSqliteAsync(IList<T> list) => Db.InsertAllAsync(list, "OR REPLACE");

        public static Task BatchInsertOrReplaceToSqliteAsync<T2>(IEnumerable<T2> list) => Db.InsertAllAsync(list, "OR REPLACE");

        /// <summary>
        /// 先清空表，再批量新增
        /// </summary>
        public static Task BatchDeleteFirstAndAddLaterToSqliteAsync(IList<T> list) => Db.RunInTransactionAsync(conn =>
        {
            conn.DeleteAll<T>();
            conn.InsertAll(list);
        });
    }

    /// <summary>
    /// 发送队列 / 发送记录的本地存储
    /// </summary>
    public class EbayMsgQueueService : ServiceBase<Models.EbayMsgQueueEntity>
    {
    }
}
