/*
 * Wraps the PA API endpoints for eBay messages and keeps a local SQLite cache of those messages.
 * Each remote method posts its parameter object through RequestProvider to APIConfig.PAAPIUrl plus
 * one endpoint path, and hands back the ResultData unchanged. BatchUpdateToSqliteAsync stores each
 * fetched message as two rows under the same EbayMsgKey: a header row carrying joined tag keys and
 * names, and a gzip-compressed body row. The SQLite search methods and
 * GetEbayMsgBodyFromSqliteAsync later read those rows back. DeleteEbayMsgFromThirtyDaysAgo prunes
 * both row kinds by key.
 */
using PelvaLia.Config;
using PelvaLia.Helpers;
using PelvaLia.Models;
using PelvaLia.ParamModels;
using SQLite;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace PelvaLia.Services
{
    /// <summary>
    /// All members are static. The parameterless TableQueryFromSqliteAsync inherited from
    /// ServiceBase returns the EbayMsgCustomEntity header table here, and the generic overloads
    /// reach the body and queue tables.
    /// </summary>
    public class EbayMsgService : ServiceBase<EbayMsgCustomEntity>
    {

        /// <summary>
        /// 搜索EbayMsg:包括问题、已发送、PA问题
        /// </summary>
        /// <param name="param"></param>
        /// <returns></returns>
        public static async Task<ResultData<PagedList<EbayMsgCustomEntity>>> SearchEbayMsgCustomAsync(EbayMsgCustomSearchParam param)
        {
            // The URL is the PA API base joined with the endpoint path. The ResultData wrapper
            // comes back as is, with no local caching and no checks, and every remote method below
            // follows this same pattern.
            var resultData =
                await RequestProvider.Current.PostAsync<PagedList<EbayMsgCustomEntity>>(APIConfig.PAAPIUrl + APIConfig.SearchEbayMsgCustomUrl, param);

            return resultData;
        }

        /// <summary>
        /// 搜索EbayMsg:即将发送到Ebay列表
        /// </summary>
        /// <param name="param"></param>
        /// <returns></returns>
        public static async Task<ResultData<PagedList<EbayMsgQueueEntity>>> SearchEbayMsgQueue(EbayMsgQueueSearchParam param)
        {
            // This is the server-side counterpart of SearchEbayMsgQueueFromSqliteAsync, and
            // nothing is read from or written to SQLite.
            var resultData =
                await RequestProvider.Current.PostAsync<PagedList<EbayMsgQueueEntity>>(APIConfig.PAAPIUrl + APIConfig.SearchEbayMsgQueueUrl, param);

            return resultData;
        }

        /// <summary>
        /// 获取EbayMsg:即将发送到Ebay列表数目
        /// </summary>
        /// <param name="param"></param>
        /// <returns></returns>
        public static async Task<ResultData<EbayMsgQueueCountEntity>> GetEbayMsgQueueCount(EbayMsgQueueCountParam param)
        {
            var resultData =
                await RequestProvider.Current.PostAsync<EbayMsgQueueCountEntity>(APIConfig.PAAPIUrl + APIConfig.GetEbayMsgQueueCountUrl, param);

            return resultData;
        }

        /// <summary>
        /// 删除待发送消息
        /// </summary>
        /// <param name="param"></param>
        /// <returns></returns>
        public static async Task<ResultData<bool>> DeleteEbayMsgQueue(EbayMsgQueueDeleteParam param)
        {
            // Queued messages are removed on the server only, and no local queue rows are deleted
            // by this call.
            var resultData = await
                RequestProvider.Current.PostAsync<bool>(APIConfig.PAAPIUrl + APIConfig.DeleteEbayMsgQueueUrl, param);

            return resultData;
        }

        /// <summary>
        /// 重发
        /// </summary>
        /// <param name="param"></param>
        /// <returns></returns>
        public static async Task<ResultData<bool>> ResentEbayMsgAsync(EbayMsgResentParam param)
        {
            var resultData =
                await RequestProvider.Current.PostAsync<bool>(APIConfig.PAAPIUrl + APIConfig.ResentEbayMsgUrl, param);

            return resultData;
        }

        /// <summary>
        /// 搜索EbayMsgSync
        /// </summary>
        /// <param name="param"></param>
        /// <returns></returns>
        public static async Task<ResultData<PagedList<EbayMsgCustomEntity>>> SearchEbayMsgSyncAsync(EbayMsgSyncSearchParam param)
        {
            // It returns the same entity type as SearchEbayMsgCustomAsync and as the SQLite header
            // table.
            var resultData = await
                RequestProvider.Current.PostAsync<PagedList<EbayMsgCustomEntity>>(APIConfig.PAAPIUrl + APIConfig.SearchEbayMsgSyncUrl, param);

            return resultData;
        }

        /// <summary>
        /// 获取关联Ebay Messages
        /// </summary>
        /// <param name="param"></param>
        /// <returns></returns>
        public static async Task<ResultData<List<EbayMsgRelatedEntity>>> SearchRelatedEbayMsg(EbayMsgRelatedSearchParam param)
        {
            var resultData = await
                RequestProvider.Current.PostAsync<List<EbayMsgRelatedEntity>>(APIConfig.PAAPIUrl + APIConfig.SearchRelatedEbayMsgUrl, param);

            return resultData;
        }

        /// <summary>
        /// 搜索EbayUser的未读邮件
        /// </summary>
        /// <param name="param"></param>
        /// <returns></returns>
        public static async Task<ResultData<List<EbayMsgEbayUserUnreadCountEntity>>> SearchEbayUserUnreadCount(EbayUserUnreadCountSearchParam param)
        {
            var resultData =
                await RequestProvider.Current.PostAsync<List<EbayMsgEbayUserUnreadCountEntity>>(APIConfig.PAAPIUrl + APIConfig.SearchEbayUserUnreadCountUrl,
                    param);

            return resultData;
        }

        /// <summary>
        /// 获取消息菜单数目，包括Received，Sent,Queue:Sending,Sent(Exception),OutBox
        /// </summary>
        /// <param name="param"></param>
        /// <returns></returns>
        public static async Task<ResultData<EbayMsgMenuCountEntity>> GetEbayMsgMenuCountAsync(EbayMsgMenuCountGetParam param)
        {
            var resultData =
                await RequestProvider.Current.PostAsync<EbayMsgMenuCountEntity>(APIConfig.PAAPIUrl + APIConfig.GetEbayMsgMenuCountUrl, param);

            return resultData;
        }

        /// <summary>
        /// 搜索EbayMsg:PA自定义Tag列表数目
        /// </summary>
        /// <param name="param"></param>
        /// <returns></returns>
        public static async Task<ResultData<EbayMsgCategoryCountEntity>> SearchEbayMsgFlagCountAsync(EbayMsgCategoryCountSearchParam param)
        {
            var resultData =
                await RequestProvider.Current.PostAsync<EbayMsgCategoryCountEntity>(APIConfig.PAAPIUrl + APIConfig.SearchEbayMsgCategoryCountUrl, param);

            return resultData;
        }

        /// <summary>
        /// 删除EbayMsg
        /// </summary>
        /// <param name="param"></param>
        /// <returns></returns>
        public static async Task<ResultData<bool>> DeleteEbayMsgAsync(EbayMsgDeleteParam param)
        {
            var resultData = await
                RequestProvider.Current.PostAsync<bool>(APIConfig.PAAPIUrl + APIConfig.DeleteEbayMsgUrl, param);

            return resultData;
        }

        /// <summary>
        /// 修改EbayMsg - 已读
        /// </summary>
        /// <param name="param"></param>
        /// <returns></returns>
        public static async Task<ResultData<bool>> ReadEbayMsgAsync(EbayMsgReadParam param)
        {
            // The message is marked read on the server only. The cached EbayMsgRead column, which
            // the CategoryID filters in the SQLite search use, is not changed here.
            var resultData = await
                RequestProvider.Current.PostAsync<bool>(APIConfig.PAAPIUrl + APIConfig.ReadEbayMsgUrl, param);

            return resultData;
        }

        /// <summary>
        /// 移动EbayMsg到其他PAFolder
        /// </summary>
        /// <param name="param"></param>
        /// <returns></returns>
        public static async Task<ResultData<bool>> MoveEbayMsgAsync(EbayMsgMoveParam param)
        {
            // The cached EbayMsgPAFolderKey that CatalogID 4 filters on locally is not updated by
            // this call.
            var resultData = await
                RequestProvider.Current.PostAsync<bool>(APIConfig.PAAPIUrl + APIConfig.MoveEbayMsgUrl, param);

            return resultData;
        }

        /// <summary>
        /// 发送Flag到PAAPI
        /// </summary>
        /// <param name="param"></param>
        /// <returns></returns>
        public static async Task<ResultData<bool>> FlagEbayMsgAsync(EbayMsgFlagParam param)
        {
            // The local Flag column, which is filtered when param.Flag is nonzero, is not changed
            // by this call.
            var resultData = await
                RequestProvider.Current.PostAsync<bool>(APIConfig.PAAPIUrl + APIConfig.FlagEbayMsgUrl, param);

            return resultData;
        }

        /// <summary>
        /// 发送Flag到Ebay
        /// </summary>
        /// <param name="param"></param>
        /// <returns></returns>
        public static async Task<ResultData<bool>> EbayFlaggedEbayMsgAsync(EbayMsgEbayFlaggedParam param)
        {
            // The cached EbayFlagged column used by the local search is left as it is.
            var resultData = await
                RequestProvider.Current.PostAsync<bool>(APIConfig.PAAPIUrl + APIConfig.EbayFlaggedEbayMsgUrl, param);

            return resultData;
        }

        /// <summary>
        /// 发送EbayMessage到PAAPI,准备发送
        /// </summary>
        /// <param name="param"></param>
        /// <returns></returns>
        public static async Task<ResultData<bool>> SendEbayMsgAsync(EbayMsgSendMsgParam param)
        {
            var resultData = await
                RequestProvider.Current.PostAsync<bool>(APIConfig.PAAPIUrl + APIConfig.SendEbayMsgUrl, param);

            return resultData;
        }

        /// <summary>
        /// 回复EbayMsg
        /// </summary>
        /// <param name="param"></param>
        /// <returns></returns>
        public static async Task<ResultData<bool>> ReplyEbayMsgAsync(EbayMsgReplyParam param)
        {
            var resultData = await
                RequestProvider.Current.PostAsync<bool>(APIConfig.PAAPIUrl + APIConfig.ReplyEbayMsgUrl, param);

            return resultData;
        }

        /// <summary>
        /// 批量更新EBayMsg的Tag
        /// </summary>
        /// <param name="param"></param>
        /// <returns></returns>
        public static async Task<ResultData<bool>> UpdateEbayMsgTagAsync(EbayMsgUpdateTagParam param)
        {
            // The cached EbayMsgTagKeys and EbayMsgTagNames strings are rebuilt only when messages
            // pass through BatchUpdateToSqliteAsync, not by this call.
            var resultData = await
                RequestProvider.Current.PostAsync<bool>(APIConfig.PAAPIUrl + APIConfig.UpdateEbayMsgTagUrl, param);

            return resultData;
        }

        /// <summary>
        /// 批量删除EbayMsg的Tag
        /// </summary>
        /// <param name="param"></param>
        /// <returns></returns>
        public static async Task<ResultData<bool>> DeleteEbayMsgTagAsync(EbayMsgRTTagBulkDeleteParam param)
        {
            // As with the tag update, the local joined tag strings are not touched here.
            var resultData = await
                RequestProvider.Current.PostAsync<bool>(APIConfig.PAAPIUrl + APIConfig.DeleteEbayMsgTagUrl, param);

            return resultData;
        }

        /// <summary>
        /// Writes each message into the local cache. Derived tag columns are set on the item, its
        /// body is stored compressed in a separate row keyed by EbayMsgKey, and then the header row
        /// is written. A null list throws before any item is processed.
        /// </summary>
        public static async Task BatchUpdateToSqliteAsync(IList<EbayMsgCustomEntity> list)
        {
            // One body entity is reused for every item. This works because each insert is awaited
            // before the next iteration overwrites its fields.
            EbayMsgBodyEntity ebayMsgBodyEntity = new EbayMsgBodyEntity();
            foreach (var item in list)
            {
                try
                {
                    // These joined strings are what the SQLite search later matches for CatalogID
                    // 5 and what the simple list shows as tag names.
                    item.EbayMsgTagKeys = GetEbayMsgTagKeys(item.EbayMsgTagList);
                    item.EbayMsgTagNames = GetEbayMsgTagNames(item.EbayMsgTagList);

                    ebayMsgBodyEntity.EbayMsgKey = item.EbayMsgKey;
                    ebayMsgBodyEntity.AdminUserKey = UserInfoPreferences.AdminUserKey;
                    // The body is kept compressed, and GetEbayMsgBodyFromSqliteAsync reverses this
                    // with Gziphelper.Decompress.
                    ebayMsgBodyEntity.Body = Gziphelper.Compress(item.Body);
                    ebayMsgBodyEntity.CreationDate = item.CreationDate;

                    // The body row is written before the header row. If the header insert throws,
                    // the body row stays stored for that key.
                    await InsertOrReplaceToSqliteAsync(ebayMsgBodyEntity);
                    await InsertOrReplaceToSqliteAsync(item);
                }
                catch (Exception ex)
                {
                    // A failure is logged with the message key and the loop moves on, so one bad
                    // item does not stop the rest of the batch.
                    LoggerHelper.Current.Error($"EbayMsgKey:{item.EbayMsgKey};InsertOrReplace-Exception:" + ex.ToString());
                }
            }
        }


        /// <summary>
        /// 从List<EbayMsgRTTagCustomEntity>中获取EbayMsgTagKeys
        /// </summary>
        /// <param name="ebayMsgTagList"></param>
        /// <returns></returns>
        public static string GetEbayMsgTagKeys(IList<EbayMsgRTTagCustomEntity> ebayMsgTagList)
        {
            // Joins the tag keys with "&" and no trailing separator. For example, tags with keys
            // K1 and K2 give "K1&K2", one tag gives "K1", and an empty list gives an empty string.
            // A null list throws in the foreach.
            StringBuilder returnValue = new StringBuilder();

            foreach (var item in ebayMsgTagList)
            {
                returnValue.Append(item.EbayMsgTagKey.ToString() + "&");
            }

            string returnValueStr = returnValue.ToString();
            // Every key is appended with "&", so the last one is always followed by a separator
            // that has to be trimmed.
            if (returnValueStr.EndsWith("&"))
            {
                returnValueStr = returnValueStr.Substring(0, returnValueStr.Length - 1);
            }

            return returnValueStr;
        }

        /// <summary>
        /// 从List<EbayMsgRTTagCustomEntity>中获取EbayMsgTagNames
        /// </summary>
        /// <param name="ebayMsgTagList"></param>
        /// <returns></returns>
        public static string GetEbayMsgTagNames(IList<EbayMsgRTTagCustomEntity> ebayMsgTagList)
        {
            // Unlike the keys, names are separated by two spaces and the trailing spaces are kept.
            // For example, tags "Urgent" and "Refund" give "Urgent  Refund  ", and an empty list
            // gives an empty string.
            StringBuilder returnValue = new StringBuilder();

            foreach (var item in ebayMsgTagList)
            {
                returnValue.Append(item.EbayMsgTag + "  ");
            }

            return returnValue.ToString();
        }

        public static async Task<string> GetEbayMsgBodyFromSqliteAsync(Guid ebayMsgKey)
        {
            // Looks up the body row written by BatchUpdateToSqliteAsync under the same EbayMsgKey.
            EbayMsgBodyEntity bodyEntity = await TableQueryFromSqliteAsync<EbayMsgBodyEntity>().Where(w => w.EbayMsgKey == ebayMsgKey)
                .FirstOrDefaultAsync();

            if (bodyEntity != null)
            {
                return Gziphelper.Decompress(bodyEntity.Body);
            }

            // A message with no cached body row yields an empty string rather than null.
            return string.Empty;
        }

        public static async Task<DateTime> GetLastUpdateDateFromSqliteAsync()
        {
            // The newest UpdateDate among the cached header rows is taken.
            var entity = await TableQueryFromSqliteAsync().OrderByDescending(o => o.UpdateDate)
                .FirstOrDefaultAsync();
            if (entity != null)
            {
                return entity.UpdateDate;
            }

            // An empty cache falls back to thirty days before the current UTC time.
            return DateTime.UtcNow.AddDays(-30);
        }

        public static async Task<PagedList<EbayMsgCustomEntity>> SearchEbayMsgFromSqliteAsync(EbayMsgCustomSearchParam param)
        {
            // The timing is only written to the debug log and does not affect the result.
            Stopwatch sw = new Stopwatch();
            sw.Start();
            var query = TableQueryFromSqliteAsync();

            // Each Where below is chained onto the same query, so all filters that apply are
            // combined with AND.
            if (param.EbayUserKeyList.Count > 0)
                query = query.Where(q => param.EbayUserKeyList.Contains(q.EbayUserKey));

            // A Flag of 0 means no flag filter.
            if (param.Flag != 0)
                query = query.Where(q => q.Flag == param.Flag);

            // Only true narrows the results to eBay-flagged rows, while false leaves all rows in.
            if (param.EbayFlagged)
                query = query.Where(q => q.EbayFlagged == param.EbayFlagged);

            // Both sides are lowercased, so the keyword matches case-insensitively against sender,
            // display subject or eBay subject.
            if (!string.IsNullOrEmpty(param.Keyword))
                query = query.Where(q => q.EbaySender.ToLower().Contains(param.Keyword.ToLower())
                                         || q.DisplaySubject.ToLower().Contains(param.Keyword.ToLower())
                                         || q.EbayMsgSubject.ToLower().Contains(param.Keyword.ToLower()));

            // CatalogID values not listed here, including 6, add no source or category filter, so
            // only the deletion filter below applies to them.
            switch (param.CatalogID)
            {
                //查询收件箱
                case 0:
                    //0-问题，1-已发送，2-PA问题
                    query = query.Where(q => q.MsgSource != 2);
                    // Any CategoryID other than 0 or 1 applies no read-state filter, so both read
                    // and unread messages are returned.
                    switch (param.CategoryID)
                    {
                        //查询未读邮件
                        case 0:
                            query = query.Where(q => q.EbayMsgRead == false);
                            break;
                        //查询已读邮件
                        case 1:
                            query = query.Where(q => q.EbayMsgRead == true);
                            break;
                    }
                    break;
                //查询问题邮件
                case 1:
                    query = query.Where(q => q.MsgSource == (int)EbayMsgSourceType.From_Ebay_Inbox);
                    break;
                //查询BeforeSale
                case 11:
                    query = query.Where(q => q.MsgSource == (int)EbayMsgSourceType.From_Ebay_Inbox && q.BeforeSale == true);
                    break;
                //查询AfterSale
                case 12:
                    query = query.Where(q => q.MsgSource == (int)EbayMsgSourceType.From_Ebay_Inbox && q.BeforeSale == false);
                    break;
                //无效邮件
                case 13:
                    query = query.Where(q => q.MsgSource == (int)EbayMsgSourceType.From_Ebay_Inbox &&
                                             q.EbayQuestionType != EbayMsgQuestionType.SCF &&
                                             q.EbayQuestionType != EbayMsgQuestionType.CICM &&
                                             q.EbayQuestionType != EbayMsgQuestionType.EbayForward);
                    break;
                //CICM
                case 14:
                    query = query.Where(q => q.MsgSource == (int)EbayMsgSourceType.From_Ebay_Inbox && q.EbayQuestionType == EbayMsgQuestionType.CICM);
                    break;
                //SCF
                case 15:
                    query = query.Where(q => q.MsgSource == (int)EbayMsgSourceType.From_Ebay_Inbox && q.EbayQuestionType == EbayMsgQuestionType.SCF);
                    break;
                //EbayForward
                case 16:
                    query = query.Where(q => q.MsgSource == (int)EbayMsgSourceType.From_Ebay_Inbox && q.EbayQuestionType == EbayMsgQuestionType.EbayForward);
                    break;
                //查询已发送邮件
                case 2:
                    query = query.Where(q =>
                        q.MsgSource == (int)EbayMsgSourceType.From_Ebay_Sent);
                    break;
                //查询高优先级
                case 21:
                    query = query.Where(q =>
                        q.MsgSource == (int)EbayMsgSourceType.From_Ebay_Sent && q.EbayHighPriority == true);
                    break;
                //查询普通记录
                case 22:
                    query = query.Where(q =>
                        q.MsgSource == (int)EbayMsgSourceType.From_Ebay_Sent && q.EbayHighPriority == false);
                    break;
                //查询所有PA问题消息
                case 3:
                    // Selects exactly the source value that the inbox case 0 excludes.
                    query = query.Where(q => q.MsgSource == 2);
                    break;
                case 4:
                    // Rows are matched by PA folder key only, with no MsgSource condition.
                    query = query.Where(q => q.EbayMsgPAFolderKey == param.EbayMsgPAFolderKey);
                    break;
                case 5:
                    // The tag key is turned into text and searched for inside the "&"-joined
                    // EbayMsgTagKeys column built by GetEbayMsgTagKeys, so this is a substring
                    // match on that string.
                    string ebayMsgTagKey = param.EbayMsgTagKey.ToString();
                    query = query.Where(q => q.EbayMsgTagKeys.Contains(ebayMsgTagKey));
                    break;

            }

            // CatalogID 6 lists only deleted rows, meaning a DeletionDate set away from the
            // default. Every other catalog hides them.
            if (param.CatalogID == 6)
            {
                query = query.Where(q => q.DeletionDate != DateTimeHelper.DefaultDateTime);
            }
            else
            {
                query = query.Where(q => q.DeletionDate == DateTimeHelper.DefaultDateTime);
            }

            PagedList<EbayMsgCustomEntity> ebayMsgCustomEntityPagedList = new PagedList<EbayMsgCustomEntity>();

            // Newest received messages come first, and CurrentPage is treated as 1-based. For
            // example, CurrentPage 3 with PageSize 20 skips 40 rows and takes the next 20.
            ebayMsgCustomEntityPagedList.ListData =
                await query.OrderByDescending(a => a.EbayReceiveDate)
                    .Skip((param.Pager.CurrentPage - 1) * param.Pager.PageSize)
                    .Take(param.Pager.PageSize).ToListAsync();
            // The count is run on the filtered query without Skip or Take, so RecordCount is the
            // total match count, not the page size.
            ebayMsgCustomEntityPagedList.RecordCount = await query.CountAsync();

            sw.Stop();
            LoggerHelper.Current.Debug("EbayMsgListViewModel SearchEbayMsgFromSqliteAsync === ElapsedMilliseconds :" + sw.ElapsedMilliseconds.ToString());

            return ebayMsgCustomEntityPagedList;
        }

        /// <summary>
        /// 搜索EbayMsg列表-精简
        /// </summary>
        /// <returns></returns>
        public static async Task<PagedList<EbayMsgCustomSimpleEntity>> SearchEbayMsgCustomSimpleFromSqliteAsync(EbayMsgCustomSearchParam param)
        {
            Stopwatch sw = new Stopwatch();
            sw.Start();

            // The filtering and paging are reused as is, so the RecordCount carried over is the
            // same total match count.
            PagedList<EbayMsgCustomEntity> ebayMsgCustomEntityPagedList = await SearchEbayMsgFromSqliteAsync(param);

            PagedList<EbayMsgCustomSimpleEntity> pagedList = new PagedList<EbayMsgCustomSimpleEntity>();
            pagedList.RecordCount = ebayMsgCustomEntityPagedList.RecordCount;
            pagedList.ListData = new List<EbayMsgCustomSimpleEntity>();

            //遍历EbayMsgCustomEntity列表，转换为EbayMsgCustomSimpleEntity，加入到PagedList<EbayMsgCustomSimpleEntity>
            foreach (var item in ebayMsgCustomEntityPagedList.ListData)
            {
                // Each header row is reduced to the list-view fields. Items keep the order of the
                // underlying query, newest received first.
                pagedList.ListData.Add(ConvertToEbayMsgCustomSimpleEntity(item));
            }

            sw.Stop();
            LoggerHelper.Current.Debug("EbayMsgListViewModel SearchEbayMsgCustomSimpleFromSqliteAsync === ElapsedMilliseconds :" + sw.ElapsedMilliseconds.ToString());

            return pagedList;
        }

        /// <summary>
        /// convert EbayMsgCustomEntity to EbayMsgCustomSimpleEntity
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns>
        public static EbayMsgCustomSimpleEntity ConvertToEbayMsgCustomSimpleEntity(EbayMsgCustomEntity item)
        {
            // Only these fields are copied, so anything else on the header, such as display
            // subject or folder key, is not carried over.
            return new EbayMsgCustomSimpleEntity()
            {
                EbayMsgKey = item.EbayMsgKey,
                EbayMsgSubject = item.EbayMsgSubject,
                EbayBuyerID = item.EbayBuyerID,
                EbayMsgRead = item.EbayMsgRead,
                EbayMsgReplied = item.EbayMsgReplied,
                EbayReceiveDate = item.EbayReceiveDate,
                EbayFlagged = item.EbayFlagged,
                Flag = item.Flag,
                CreationDate = item.CreationDate,
                MsgSource = item.MsgSource,
                EbayMsgTagNames = item.EbayMsgTagNames
            };
        }

        /// <summary>
        /// The delay runs before any database work, which lets a caller start the cleanup deferred
        /// without blocking.
        /// </summary>
        public static async Task DeleteEbayMsgFromThirtyDaysAgo(int millisecondsDelay)
        {

            await Task.Delay(millisecondsDelay);

            try
            {
                // The cutoff uses local DateTime.Now, compared against each row's UpdateDate.
                DateTime overThePast30Days = DateTime.Now.AddDays(-30);

                var list = await TableQueryFromSqliteAsync().Where(w => w.UpdateDate < overThePast30Days).ToListAsync();

                // Nothing to prune means the method returns without touching either table.
                if (list == null) return;
                if (!list.Any()) return;

                // The header and body rows for a key are both deleted, header first. Because the
                // try wraps the whole loop, the first failure stops the remaining deletions.
                foreach (var item in list)
                {
                    //delete EbayMsg-Head
                    await DeleteFromSqliteAsync<EbayMsgCustomEntity>(item.EbayMsgKey);

                    //delete EbayMsg-Body
                    await DeleteFromSqliteAsync<EbayMsgBodyEntity>(item.EbayMsgKey);
                }
            }
            catch (Exception ex)
            {
                // Errors are logged and swallowed, so the caller's awaited task completes normally
                // even if the cleanup failed.
                LoggerHelper.Current.Error(ex.ToString());
            }

        }
        #region EbayMsgQueue

        public static async Task<PagedList<EbayMsgQueueEntity>> SearchEbayMsgQueueFromSqliteAsync(EbayMsgQueueSearchParam param)
        {
            var query = TableQueryFromSqliteAsync<EbayMsgQueueEntity>();

            await query.CountAsync();

            // The queue is always narrowed to one SourceType. The user and keyword filters below
            // are added only when supplied.
            query = query.Where(q => q.SourceType == param.SourceType);

            if (param.EbayUserKeyList.Count > 0)
                query = query.Where(q => param.EbayUserKeyList.Contains(q.EbayUserKey));

            // This keyword match is applied as written, without lowercasing the keyword or Subject
            // as the message search does.
            if (!string.IsNullOrEmpty(param.Keyword))
                query = query.Where(q => q.Subject.Contains(param.Keyword));


            PagedList<EbayMsgQueueEntity> ebayMsgCustomEntityPagedList = new PagedList<EbayMsgQueueEntity>();
            // Queue items are ordered by latest ScheduleTime first, with the same 1-based paging
            // as the message search. The count that follows covers all filtered rows, not just
            // this page.
            ebayMsgCustomEntityPagedList.ListData =
                    await query.OrderByDescending(a => a.ScheduleTime).Skip((param.Pager.CurrentPage - 1) * param.Pager.PageSize).Take(param.Pager.PageSize).ToListAsync();
            ebayMsgCustomEntityPagedList.RecordCount = await query.CountAsync();

            return ebayMsgCustomEntityPagedList;
        }

        #endregion
    }
}
