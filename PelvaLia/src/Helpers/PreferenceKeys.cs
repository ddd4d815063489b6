namespace PelvaLia.Helpers
{
    /// <summary>
    /// Keys under which settings are kept on the device between launches. The string value is what
    /// gets stored, not the constant name: AdminUserKeyKey, for example, is stored as
    /// "AdminUserKey". Changing a value leaves what users already saved under the old key, and the
    /// app no longer finds it.
    /// </summary>
    public class PreferenceKeys
    {
        #region Keys

        /// <summary>
        /// 用户主键ID
        /// </summary>
        public const string UserIDKey = "UserIDKey";

        /// <summary>
        /// 用户唯一编号
        /// </summary>
        public const string UserKeyKey = "UserKeyKey";

        /// <summary>
        /// 用户名称
        /// </summary>
        public const string UserNameKey = "UserNameKey";

        /// <summary>
        /// AdminUserKey
        /// </summary>
        public const string AdminUserKeyKey = "AdminUserKey";

        /// <summary>
        /// 币种
        /// </summary>
        public const string MsCCodeKey = "MsCCodeKey";

        /// <summary>
        /// The format of the stored time zone is set by the code that writes it, and every reader
        /// must expect that same format.
        /// </summary>
        public const string TimeZoneKey = "TimeZoneKey";

        /// <summary>
        /// 是否是专业版
        /// </summary>
        public const string FreeKey = "FreeKey";

        /// <summary>
        /// 用户绑定的账号表
        /// </summary>
        public const string EbayUserKeyListKey = "EbayUserKeyListKey";

        /// <summary>
        /// 用户语言
        /// </summary>
        public const string UserLanguageKey = "UserLanguageKey";

        /// <summary>
        /// 当前所选时间格式 yyyy/MM/dd HH:mm
        /// </summary>
        public const string TimeFormatKey = "TimeFormatKey";

        /// <summary>
        /// 当前选中的eBayKey
        /// </summary>
        public const string CurrentSelectedEbayUserKeyKey = "CurrentSelectedEbayUserKeyKey";

        /// <summary>
        /// 当前选中的eBay用户名
        /// </summary>
        public const string CurrentSelectedEbayUserNameKey = "CurrentSelectedEbayUserNameKey";

        /// <summary>
        /// 当前币种
        /// </summary>
        public const string CurrentSelectedCurrencyKey = "CurrentSelectedCurrencyKey";


        /// <summary>
        /// App注册Id
        /// </summary>
        public const string RegistrationIDKey = "RegistrationIDKey";

        /// <summary>
        /// 当前用户是否有文件夹，在上传/或者删除/修改文件夹的时候修改
        /// </summary>
        public const string UserHasFolderKey = "UserHasFolderKey";

        /// <summary>
        /// 当前用户是否有标签，在上传/或者删除/修改标签的时候修改
        /// </summary>
        public const string UserHasTagKey = "UserHasTagKey";

        /// <summary>
        /// EbayMesg上次同步时间
        /// </summary>
        public const string EbayMsgLastSyncTimeKey = "EbayMsgLastSyncTimeKey";

        /// <summary>
        /// 是否已同意隐私协议
        /// </summary>
        public const string AgreePrivacyClauseKey = "AgreePrivacyClauseKey";

        /// <summary>
        /// 是否已开启指纹登录
        /// </summary>
        public const string IsOpenFingerprintLoginKey = "IsOpenFingerprintLoginKey";

        public const string IsLoginKey = "IsLoginKey";

        /// <summary>
        /// 现在的接口环境
        /// </summary>
        public const string CurrentEnvironmentKey = "CurrentEnvironmentKey";

        /// <summary>
        /// 标记专业版是否已经被购买
        /// </summary>
        public const string ProHasBeenPurchasedKey = "ProHasBeenPurchasedKey";

        #region 当前选中的过滤器

        /// <summary>
        /// 当前选择的eBay账号列表
        /// </summary>
        public const string CurrentSelectedEbayUserListKey = "CurrentSelectedEbayUserListKey";

        /// <summary>
        /// 当前选择的EbaySite列表
        /// </summary>
        public const string CurrentSelectedEbaySiteListKey = "CurrentSelectedEbaySiteListKey";

        /// <summary>
        /// 当前选择的刊登方式列表
        /// </summary>
        public const string CurrentSelectedEbayListTypeKey = "CurrentSelectedEbayListTypeKey";


        /// <summary>
        /// 当前选择的当前选择的订单方式列表
        /// </summary>
        public const string CurrentSelectedSalesOrderParamTypeKey = "CurrentSelectedSalesOrderParamTypeKey";


        /// <summary>
        /// 刊登详情里面使用
        /// </summary>
        public const string CurrentSelectedListingTypeKey = "CurrentSelectedListingTypeKey";


        #endregion

        #endregion
    }
}
