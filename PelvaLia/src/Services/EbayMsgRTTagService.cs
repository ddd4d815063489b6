/*
 * Replaces the locally stored tag rows of one message: the stored rows with the given message key
 * are found and deleted one at a time, and then the new list is inserted in a single call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using PelvaLia.Helpers;
using PelvaLia.Models;

namespace PelvaLia.Services
{
    public class EbayMsgRTTagService : ServiceBase<EbayMsgRTTagCustomEntity>
    {
        /// <summary>
        /// 更新資料到本機資料庫
        /// </summary>
        /// <param name="newList"></param>
        /// <param name="ebayMsgKey"></param>
        /// <returns></returns>
        public static async Task UpdateEbayMsgRTTagToSqliteAsync(IList<EbayMsgRTTagCustomEntity> newList, Guid ebayMsgKey)
        {
            // 刪掉同ebayMsgKey的資料
            IList<EbayMsgRTTagCustomEntity> oldMsgRTTagList = await TableQueryFromSqliteAsync()
                 .Where(q => q.EbayMsgKey == ebayMsgKey)
                 .ToListAsync();

            foreach (EbayMsgRTTagCustomEntity ebayMsgRTTagCustomEntity in oldMsgRTTagList)
            {
                // A delete failure is logged and rethrown, so the loop stops and the insert below
                // is never reached.
                try
                {
                    await DeleteFromSqliteAsync(ebayMsgRTTagCustomEntity.EbayMsgRTTagKey);
                }
                catch (Exception ex)
                {
                    LoggerHelper.Current.Error(ex.ToString());
                    throw;
                }
            }

            // 寫入新資料
            await SqliteHelper.Current.db.InsertAllAsync(newList, true);
        }
    }
}
