/*
 * Lowercase culture names; CultureInfoHelper lists only en-us, zh-cn and zh-tw of these.
 */
namespace PelvaLia.Helpers
{
    /// <summary>
    /// 语言常量
    /// </summary>
    public class CultureInfoConstance
    {
        public const string EN_US = "en-us";

        public const string ZH_CN = "zh-cn";

        public const string ZH_TW = "zh-tw";

        public const string ZH_HK = "zh-hk";

        public const string TH_TH = "th-th";
    }
}
