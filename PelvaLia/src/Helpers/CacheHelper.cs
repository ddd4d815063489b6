/*
 * Keeps values in a two-level cache: an in-memory dictionary of strings with expiry times, backed
 * by the CacheTable in the SQLite database reached through SqliteHelper.Current.db. GetAsync looks
 * in memory first, then in the table, and copies a table hit back into memory. SetAsync writes to
 * memory and, unless told not to, replaces the table row. GetOrSetAsync links the two to a loader
 * supplied by the caller: it calls the loader on a miss or when forced, and stores a non-null
 * result. Every public method catches exceptions, logs them through LoggerHelper and falls back to
 * null, to default or to doing nothing.
 */
using PelvaLia.Models;
using System;
using System.Collections.Concurrent;
using System.Threading;
using System.Threading.Tasks;

namespace PelvaLia.Helpers
{
    public static class CacheHelper
    {
        /// <summary>
        /// Lets only one SetAsync run at a time, so one call's dictionary write and its table
        /// delete-then-insert do not interleave with another call's. Set, Remove and ClearAll do
        /// not take it.
        /// </summary>
        private static SemaphoreSlim semaphoreSlim = new SemaphoreSlim(1, 1);

        /// <summary>
        /// Starts as an already completed task, so GetAsync has nothing to wait for until ClearAll
        /// first runs. After that it holds the most recent table delete.
        /// </summary>
        private static Task clearAllTask = Task.FromResult(0);

        /// <summary>
        /// Maps each key to a string and an expiry time. An entry past ExpiresOn is not removed;
        /// reads only ignore it.
        /// </summary>
        private static ConcurrentDictionary<string, CacheEntity> CacheDictionary = new ConcurrentDictionary<string, CacheEntity>();

        /// <summary>
        /// 获取指定的对象
        /// </summary>
        public static string Get(string key)
        {
            try
            {
                if (CacheDictionary.ContainsKey(key))
                {
                    var entity = CacheDictionary[key];
                    if (entity == null)
                        return null;

                    // Compares against local time, so expiresOn is read as local time. For
                    // example, an entry expiring at 10:00 that is read at 10:01 returns null but
                    // stays in the dictionary.
                    if (entity.ExpiresOn < System.DateTime.Now)
                        return null;

                    return entity.Value;
                }
                else
                    return null;
            }
            catch (Exception ex)
            {
                LoggerHelper.Current.Error(ex.ToString());
                return null;
            }
        }

        /// <summary>
        /// 获取指定的对象（异步）
        /// </summary>
        public static async Task<TCustomEntity> GetAsync<TCustomEntity>(string key, bool isNeedToCheckTheSQLiteCacheTable = true) where TCustomEntity : new()
        {
            try
            {
                if (CacheDictionary.ContainsKey(key))
                {
                    var entity = CacheDictionary[key];
                    // A null or expired memory entry does not return here; it falls through to the
                    // table lookup.
                    if (entity != null && entity.ExpiresOn >= System.DateTime.Now)
                    {
                        ToastHelper.Current.DebugSendToast(".", false);
                        return Newtonsoft.Json.JsonConvert.DeserializeObject<TCustomEntity>(entity.Value);
                    }
                }

                if (isNeedToCheckTheSQLiteCacheTable)
                {
                    // Waits for the latest ClearAll table delete to finish, so the query does not
                    // see rows that are being cleared. WhenAny completes without rethrowing if
                    // that delete failed.
                    if (!clearAllTask.IsCompleted)
                        await Task.WhenAny(clearAllTask);
                    var entity = await SqliteHelper.Current.db.Table<CacheTable>().Where(q => q.Key == key).FirstOrDefaultAsync();
                    if (entity != null && entity.ExpiresOn >= System.DateTime.Now)
                    {
                        ToastHelper.Current.DebugSendToast("..", false);
                        var cacheData = Newtonsoft.Json.JsonConvert.DeserializeObject<TCustomEntity>(entity.Value);
                        // Copies the table hit back into memory with the row's own expiry. Passing
                        // false stops SetAsync from deleting and reinserting the same row.
                        await SetAsync<TCustomEntity>(key, cacheData, entity.ExpiresOn, false);
                        return cacheData;
                    }
                }

                // For reference types a miss returns null, which GetOrSetAsync takes as the signal
                // to call the loader.
                return default(TCustomEntity);
            }
            catch (Exception ex)
            {
                LoggerHelper.Current.Error(ex.ToString());
                return default(TCustomEntity);
            }
        }

        /// <summary>
        /// 将对象添加到缓存中（异步）
        /// </summary>
        public static async Task SetAsync<TCustomEntity>(string key, TCustomEntity value, DateTime expiresOn, bool isNeedToSaveTheSQLiteCacheTable = true) where TCustomEntity : new()
        {
            // Acquired before the try, so the finally only releases a semaphore this call actually
            // holds.
            await semaphoreSlim.WaitAsync();
            try
            {
                var valueString = Newtonsoft.Json.JsonConvert.SerializeObject(value);

                // Replaces the CacheEntity instead of changing it, so a reader that already holds
                // the old entity still sees a matching Value and ExpiresOn.
                if (CacheDictionary.ContainsKey(key))
                    CacheDictionary[key] = new CacheEntity { Value = valueString, ExpiresOn = expiresOn };
                else
                    CacheDictionary.TryAdd(key, new CacheEntity { Value = valueString, ExpiresOn = expiresOn });

                if (isNeedToSaveTheSQLiteCacheTable)
                {
                    // DeleteAsync takes a primary key value. Removing any earlier row stored under
                    // it lets the insert replace that row rather than add a second one.
                    await SqliteHelper.Current.db.DeleteAsync<CacheTable>(key);
                    // CreatedTime is stored in UTC, while ExpiresOn is stored as passed and is
                    // later compared against local time.
                    await SqliteHelper.Current.db.InsertAsync(new CacheTable
                    {
                        Key = key,
                        Value = valueString,
                        CreatedTime = System.DateTime.UtcNow,
                        ExpiresOn = expiresOn
                    });
                }
            }
            catch (Exception ex)
            {
                LoggerHelper.Current.Error(ex.ToString());
            }
            finally
            {
                semaphoreSlim.Release();
            }
        }

        /// <summary>
        /// 将对象添加到缓存中
        /// </summary>
        public static void Set(string key, string value, DateTime expiresOn)
        {
            try
            {
                // Stores the string as given, without JSON serialization, and only in memory;
                // nothing is written to the table.
                if (CacheDictionary.ContainsKey(key))
                    CacheDictionary[key] = new CacheEntity { Value = value, ExpiresOn = expiresOn };
                else
                    CacheDictionary.TryAdd(key, new CacheEntity { Value = value, ExpiresOn = expiresOn });
            }
            catch (Exception ex)
            {
                LoggerHelper.Current.Error(ex.ToString());
            }
        }

        /// <summary>
        /// 从缓存移除指定的对象
        /// </summary>
        public async static void Remove(string key)
        {
            try
            {
                if (CacheDictionary.ContainsKey(key))
                {
                    CacheEntity entity;
                    CacheDictionary.TryRemove(key, out entity);
                }

                // Deletes the table row even when the key was not in memory, because the two
                // levels can hold different keys.
                await SqliteHelper.Current.db.DeleteAsync<CacheTable>(key);
            }
            catch (Exception ex)
            {
                LoggerHelper.Current.Error(ex.ToString());
            }
        }

        public async static void ClearAll()
        {
            try
            {
                // Memory is emptied at once, before the table delete starts.
                CacheDictionary.Clear();

                var deleteTask = SqliteHelper.Current.db.DeleteAllAsync<CacheTable>();
                // Stored before the await, so a GetAsync that starts while the delete is running
                // waits for it.
                clearAllTask = deleteTask;
                await deleteTask;
            }
            catch (Exception ex)
            {
                LoggerHelper.Current.Error(ex.ToString());
            }
        }

        public static async Task<TCustomEntity> GetOrSetAsync<TCustomEntity>(string key,
            Func<Task<TCustomEntity>> getDataFromAPIAsync,
            DateTime expiresOn, bool isGetFromApi = false) where TCustomEntity : new()
        {
            try
            {
                TCustomEntity cacheData;
                // Setting isGetFromApi to true skips both cache levels, always calls the loader
                // and refreshes the cache with its result.
                if (!isGetFromApi)
                {
                    cacheData = await CacheHelper.GetAsync<TCustomEntity>(key);
                    if (cacheData != null)
                        return cacheData;
                }

                cacheData = await getDataFromAPIAsync();
                // A null loader result is returned but not cached, so the next call tries the
                // loader again.
                if (cacheData != null)
                    await CacheHelper.SetAsync<TCustomEntity>(key, cacheData, expiresOn);

                return cacheData;
            }
            catch (Exception ex)
            {
                LoggerHelper.Current.Error(ex.ToString());
                return default(TCustomEntity);
            }
        }
    }

    /// <summary>
    /// One in-memory entry: the stored string and the local time after which readers treat it as
    /// missing.
    /// </summary>
    public class CacheEntity
    {
        public string Value { get; set; }
        public DateTime ExpiresOn { get; set; }
    }
}
