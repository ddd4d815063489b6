/*
 * Combines remote message calls with a local SQLite cache of MobileBaseMessageEntity rows. The API
 * methods post parameter objects to endpoints under APIConfig.PAAPIUrl through
 * RequestProvider.Current. The cache methods read and write through SqliteHelper.Current.db, keyed
 * by a Guid. A fetched list can be stored with InsertMessageListToSqlite, which only adds rows, or
 * with the list form of UpdateMessageToSqlite. That form looks each message up by MessageKey and
 * then inserts or updates it, one message at a time.
 */
using PelvaLia.Config;
using PelvaLia.Helpers;
using PelvaLia.Models;
using PelvaLia.ParamModels;
using SQLite;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace PelvaLia.Services
{
    public class MessageService : ServiceBase<MobileBaseMessageEntity>
    {

        public static async Task<ResultData<PagedList<MobileBaseMessageEntity>>> AddMessageAsync(MobileMessageSearchParam mobileMessageSearchParam)
        {
            // Posts to the same search endpoint, with the same parameter type, as
            // SearchMessageAsync, so for a given param both calls send the same request and read
            // the same paged result.
            return await RequestProvider.Current.PostAsync<PagedList<MobileBaseMessageEntity>>($"{APIConfig.PAAPIUrl}{APIConfig.SearchMobileMessageUrl}", mobileMessageSearchParam); 
        }

        public static async Task<ResultData<PagedList<MobileBaseMessageEntity>>> SearchMessageAsync(MobileMessageSearchParam mobileMessageSearchParam)
        {
            return await RequestProvider.Current.PostAsync<PagedList<MobileBaseMessageEntity>>($"{APIConfig.PAAPIUrl}{APIConfig.SearchMobileMessageUrl}", mobileMessageSearchParam);
        }

        public static async Task<ResultData<MobileBaseMessageEntity>> GetMessageAsync(MobileMessageGetParam messageGetParam)
        {
            return await RequestProvider.Current.PostAsync<MobileBaseMessageEntity>($"{APIConfig.PAAPIUrl}{APIConfig.GetMobileMessageUrl}", messageGetParam);
        }

        public static async Task<ResultData<bool>> UpdateMessageIsNotDisplayAsync(MobileReadMessageUpdateParam readMessageUpdateParam)
        {
            return await RequestProvider.Current.PostAsync<bool>($"{APIConfig.PAAPIUrl}{APIConfig.UpdateMessageIsNotDisplayUrl}", readMessageUpdateParam);
        }

        public static async Task<ResultData<bool>> AddReadMessageAsync(MobileReadMessageEntity readMessageEntity)
        {
            return await RequestProvider.Current.PostAsync<bool>($"{APIConfig.PAAPIUrl}{APIConfig.AddReadMessageUrl}", readMessageEntity);
        }

        /// <summary>
        /// 取出指定訊息資料
        /// </summary>
        /// <param name="pushMessageKey"></param>
        /// <returns></returns>
        public static async Task<MobileBaseMessageEntity> GetMessageFromSqlite(Guid pushMessageKey)
        {
            // sqlite-net FindAsync matches the Guid against the table's primary key and yields
            // null when no row matches, which the list update below relies on to choose between
            // insert and update.
            return await SqliteHelper.Current.db.FindAsync<MobileBaseMessageEntity>(pushMessageKey);
        }

        /// <summary>
        /// 取出多筆訊息資料
        /// </summary>
        /// <param name="pageSize"></param>
        /// <returns></returns>
        public static async Task<IList<MobileBaseMessageEntity>> GetMessageFromSqlite(int pageSize)
        {
            // Orders newest first by CreationDate and starts at the first row, so it returns the
            // latest pageSize rows, or fewer when the table holds less; for example, pageSize 20
            // with 5 stored rows gives those 5.
            return await SqliteHelper.Current.db.Table<MobileBaseMessageEntity>().OrderByDescending(a => a.CreationDate).Skip(0).Take(pageSize).ToListAsync();
        }

        /// <summary>
        /// 插入訊息資料列表
        /// </summary>
        /// <param name="messageList"></param>
        /// <returns></returns>
        public static async Task InsertMessageListToSqlite(IList<MobileBaseMessageEntity> messageList)
        {
            // Each row is inserted on its own, and a failure is logged and skipped. One duplicate
            // key or bad row does not stop the rest, and rows inserted before a failure stay,
            // since no transaction wraps the loop.
            foreach (var messageEntity in messageList)
            {
                try
                {
                    await SqliteHelper.Current.db.InsertAsync(messageEntity);
                }
                catch (Exception ex)
                {
                    LoggerHelper.Current.Error(ex.ToString());
                }
            }
        }

        /// <summary>
        /// 更新訊息資料列表
        /// </summary>
        /// <param name="messageList"></param>
        /// <returns></returns>
        public static async Task UpdateMessageToSqlite(IList<MobileBaseMessageEntity> messageList)
        {
            foreach (var messageEntity in messageList)
            {
                // ContinueWith runs the lambda once the lookup ends, and Unwrap turns the
                // resulting Task<Task> into the lambda's own task. Awaiting it therefore also
                // waits for the insert or update, so messages are handled strictly in order.
                await GetMessageFromSqlite(messageEntity.MessageKey).ContinueWith(async results =>
                {
                    // Null means no cached row has this MessageKey, so the message is inserted;
                    // insert errors are logged, not rethrown.
                    if (results.Result == null)
                    {
                        try
                        {
                            await SqliteHelper.Current.db.InsertAsync(messageEntity);
                        }
                        catch (Exception ex)
                        {
                            LoggerHelper.Current.Error(ex.ToString());
                        }
                    }
                    else
                    {
                        // An existing row is overwritten through the single-message overload
                        // below, and its returned row count is dropped here.
                        await UpdateMessageToSqlite(messageEntity);
                    }

                }).Unwrap();
            }
        }


        /// <summary>
        /// 更新單筆訊息資料列表
        /// </summary>
        /// <param name="message"></param>
        /// <returns></returns>
        public static async Task<int> UpdateMessageToSqlite(MobileBaseMessageEntity message)
        {
            // UpdateAsync matches the row by the entity's primary key and returns how many rows
            // changed, 0 when none matches.
            return await SqliteHelper.Current.db.UpdateAsync(message);
        }

        public static async Task<int> DeleteMessageFromSqlite(Guid messageKey)
        {
            // Deletes by primary key and returns the number of rows removed, 0 when the Guid is
            // not cached.
            return await SqliteHelper.Current.db.DeleteAsync<MobileBaseMessageEntity>(messageKey);
        }

    }
}
