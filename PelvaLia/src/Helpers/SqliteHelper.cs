/*
 * Holds one async SQLite connection from the platform service, creates the app's tables and
 * empties them when history is cleared. Current lazily builds a shared instance. Table creation
 * and clearing log exceptions and swallow them, so callers cannot tell whether either one failed.
 */
using PelvaLia.Constants;
using PelvaLia.Interfaces;
using PelvaLia.Models;
using PelvaLia.Models.EbayMsg;
using PelvaLia.Models.System;
using SQLite;
using System;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace PelvaLia.Helpers
{
    public class SqliteHelper
    {
        private static SqliteHelper baseSqlite;
        public static SqliteHelper Current => baseSqlite ?? (baseSqlite = new SqliteHelper());
        public SQLiteAsyncConnection db;

        public SqliteHelper()
        {
            if (db == null)
            {
                // The connection comes from the platform's ISQLiteHelper registered with
                // DependencyService.
                db = DependencyService.Get<ISQLiteHelper>().GetAsyncConnection();
            }
        }

        /// <summary>
        /// Because it is async void, callers cannot await it: tables may not exist yet when it
        /// returns, and errors are only logged. Each CreateTablesAsync call creates a missing table
        /// or adds missing columns. The groups run in order, so a failure skips every later group.
        /// </summary>
        public async void CreateOrUpdateAllTablesAsync()
        {
            try
            {
                await db.CreateTablesAsync<ShortNameEntity, KeyValueTable, MobileBaseMessageEntity >();
                await db.CreateTablesAsync<MobileCommentEntity, EbayMsgFolderCustomEntity, EbayMsgTagCustomEntity, EbayMsgMenuCountEntity, EbayMsgMenuEntity>();
                await db.CreateTablesAsync<EbayMsgCustomEntity,
                    EbayMsgRTTagCustomEntity,  EbayMsgEbayUserUnreadCountEntity, EbayMsgRelatedEntity>();
                await db.CreateTablesAsync<EbayMsgBodyEntity, CacheTable, EbayMsgPAFolderCustomEntity, EbayMsgTemplateEntity, MobileInAppPurchaseRecordEntity>();
                await db.CreateTablesAsync<MsgTemplateEntity,  EbayMsgQueueEntity , EbayMsgPAFolderCustomEntity>();
            }
            catch (Exception ex)
            {
                LoggerHelper.Current.Error(ex.ToString());
            }
        }

        public void Test()
        {
            try
            {
                // Blocks the calling thread until these two tables exist.
                db.CreateTablesAsync<MobileBaseMessageEntity, EbayMsgEbayUserUnreadCountEntity>().GetAwaiter().GetResult();

            }
            catch (Exception ex)
            {
                LoggerHelper.Current.Error(ex.ToString());
            }
        }

        /// <summary>
        /// Clears the in-memory cache first, then deletes every row table by table. The tables
        /// themselves remain. A failure stops the remaining deletes, leaving those tables filled,
        /// and is only logged.
        /// </summary>
        public async Task ClearHistoryDataAsync()
        {
            try
            {
                CacheHelper.ClearAll();
                await db.DeleteAllAsync<MobileBaseMessageEntity>();

                await db.DeleteAllAsync<ShortNameEntity>();
                await db.DeleteAllAsync<KeyValueTable>();

                await db.DeleteAllAsync<EbayMsgRTTagCustomEntity>();
                await db.DeleteAllAsync<EbayMsgCustomEntity>();
                await db.DeleteAllAsync<EbayMsgPAFolderCustomEntity>();
                await db.DeleteAllAsync<EbayMsgTagCustomEntity>();
                await db.DeleteAllAsync<EbayMsgMenuCountEntity>();
                await db.DeleteAllAsync<EbayMsgEbayUserUnreadCountEntity>();
                await db.DeleteAllAsync<EbayMsgRelatedEntity>();
                await db.DeleteAllAsync<EbayMsgQueueEntity>();
                await db.DeleteAllAsync<EbayMsgBodyEntity>();
                await db.DeleteAllAsync<EbayMsgTemplateEntity>();
                await db.DeleteAllAsync<MsgTemplateEntity>();

                await db.DeleteAllAsync<CacheTable>();

                await db.DeleteAllAsync<MobileCommentEntity>();
                await db.DeleteAllAsync<EbayMsgMenuEntity>();

                await db.DeleteAllAsync<MobileInAppPurchaseRecordEntity>();
            }
            catch (Exception ex)
            {
                LoggerHelper.Current.Error(ex.ToString());
            }
        }

    }
}
