/*
 * Holds the string keys for cached data; every value is spelled exactly like its constant name and
 * all values differ, so each one names its own cache entry.
 */
namespace PelvaLia.Helpers
{
    /// <summary>
    /// Being const, these strings are copied at compile time into each assembly that uses them;
    /// after a value changes, entries already stored under the old key are no longer found, and
    /// every user must be rebuilt.
    /// </summary>
    public class CacheKeys
    {
        public const string OverViewNextCacheKey = "OverViewNextCacheKey";

        public const string MessagePagedListCacheKey = "MessagePagedListCacheKey";

        /// <summary>
        /// eBay账号缓存key
        /// </summary>
        public const string EbayUserCacheKey = "EbayUserCacheKey";

        /// <summary>
        /// 刊登列表缓存Key
        /// </summary>
        public const string ListingListCacheKey = "ListingListCacheKey";

        /// <summary>
        /// 评价列表缓存key
        /// </summary>
        public const string CommentListCacheKey = "CommentListCacheKey";

        /// <summary>
        /// 邮件缓冲池上次同步时间key
        /// </summary>
        public const string EbayMsgLastSyncTimeCacheKey = "EbayMsgLastSyncTimeCacheKey";

        /// <summary>
        /// App版本号上次检测时间key
        /// </summary>
        public const string CheckVersionLastCheckTimeCacheKey = "CheckVersionLastCheckTimeCacheKey";

        /// <summary>
        /// 最后清除数据时间
        /// </summary>
        public const string CacheAllDataTimeCacheKey = "CacheAllDataTimeCacheKey";

        /// <summary>
        /// 数据概览
        /// </summary>
        public const string CacheDashboardCacheKey = "CacheDashboardCacheKey";

        /// <summary>
        /// 获取上次购买的记录
        /// </summary>
        public const string GetTheLastMobileInAppPurchaseRecordCacheKey = "GetTheLastMobileInAppPurchaseRecordCacheKey";

        /// <summary>
        /// 清理过期缓存数据的key
        /// </summary>
        public const string CleanUpExpiredDataCacheKey = "CleanUpExpiredDataCacheKey";
    }
}
