namespace PelvaLia.Helpers
{
    /// <summary>
    /// 缓存过期时间（过期之后或删除，或更新数据）
    /// </summary>
    public class CacheExpiresIn
    {
        /// <summary>
        /// 统计中心
        /// </summary>
        public const int AnalysisCacheExpiresIn = 2 * 60;

        /// <summary>
        /// EbayMSg
        /// </summary>
        public const int EbayMsgCacheExpiresIn = 5;
        /// <summary>
        /// 个性化设置
        /// </summary>
        public const int SettingCacheExpiresIn = 5;

        /// <summary>
        /// 固定数据过期时间
        /// </summary>
        public const int FixedDataCacheExpiresIn = 30 * 24 * 60;

        /// <summary>
        /// 一天
        /// </summary>
        public const int OneDayExpiresIn = 1440;

        /// <summary>
        /// 一周
        /// </summary>
        public const int OneWeekExpiresIn = 1440 * 7;

        /// <summary>
        /// 一个月
        /// </summary>
        public const int OneMonthExpiresIn = 30 * 24 * 60;

        /// <summary>
        /// 一年
        /// </summary>
        public const int OneYearExpiresIn = 365 * 24 * 60;
    }
}
