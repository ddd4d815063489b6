namespace PelvaLia.Helpers
{
    /// <summary>
    /// Keys looked up in the I18N resource files, not display text. Each value must exist as a key
    /// in every language file, or that language cannot show the text. Every value equals its
    /// constant name except TwoDaysAgo and ThreeDaysAgo, so a missing key can be found by searching
    /// for the name.
    /// </summary>
    public class LanguageKey
    {
        /// <summary>
        /// ConstanceHelper.PeriodOfTimeHeaderText is a separate fixed Chinese string, not a lookup
        /// of this key.
        /// </summary>
        public const string PeriodOfTime = "PeriodOfTime";

        #region Login

        public const string AccountList = "AccountList";

        /// <summary>
        /// UserID is an alias of AccountList. Both show the same text, and changing AccountList
        /// changes UserID too.
        /// </summary>
        public const string UserID = AccountList;

        public const string Password = "Password";

        public const string PleaseEnterUsername = "PleaseEnterUsername";

        public const string PleaseEnterPassword = "PleaseEnterPassword";

        public const string Login = "Login";

        #endregion

        public const string Home = "Home";

        public const string Message = "Message";

        public const string My = "My";

        public const string Visit = "Visit";

        public const string Listing = "Listing";

        public const string Sale = "Sale";

        public const string Shipped = "Shipped";

        public const string Feedback = "Feedback";

        public const string Order = "Order";

        public const string Today = "Today";

        public const string Yesterday = "Yesterday";

        /// <summary>
        /// A C# name cannot start with a digit, so the constant is spelled out while the key stays
        /// "2DaysAgo". ThreeDaysAgo follows the same pattern.
        /// </summary>
        public const string TwoDaysAgo = "2DaysAgo";

        public const string ThreeDaysAgo = "3DaysAgo";

        public const string Countries = "Countries";

        /// <summary>
        /// Same string as ReportTitles.VisitOS and RequestRawNames.OS. Here it is only a resource
        /// key, unrelated to those two.
        /// </summary>
        public const string OS = "OS";

        /// <summary>
        /// Same string as RequestRawNames.Devices. Here it is only a resource key.
        /// </summary>
        public const string Devices = "Devices";

        public const string Browsers = "Browsers";

        public const string Mobile = "Mobile";

        public const string VisitTop10 = "VisitTop10";

        #region Listing

        /// <summary>
        /// 新刊登
        /// </summary>
        public const string NewListing = "NewListing";

        /// <summary>
        /// 刊登费用
        /// </summary>
        public const string ListingFeeNew = "ListingFeeNew";

        /// <summary>
        /// 结束刊登
        /// </summary>
        public const string EndedListing = "EndedListing";

        /// <summary>
        /// 结束刊登有卖出
        /// </summary>
        public const string EndedListingwithItemSold = "EndedListingwithItemSold";

        /// <summary>
        /// New Listing Tab按钮下标题
        /// </summary>
        public const string NewListingTabButtonName = "NewListingTabButtonName";

        /// <summary>
        /// Listing Fees Tab按钮下标题
        /// </summary>
        public const string ListingFeeNewTabButtonName = "ListingFeeNewTabButtonName";

        /// <summary>
        /// Ended Listings Tab按钮下标题
        /// </summary>
        public const string EndedListingTabButtonName = "EndedListingTabButtonName";

        /// <summary>
        /// Ended Listings With Items Sold Tab按钮下标题
        /// </summary>
        public const string EndedListingwithItemSoldTabButtonName = "EndedListingwithItemSoldTabButtonName";

        #endregion

        #region Sales

        /// <summary>
        /// New Sales返回标题
        /// </summary>
        public const string NewSales = "NewSales";

        /// <summary>
        /// Item QTY in Sales返回标题
        /// </summary>
        public const string ItemQTYinSales = "ItemQTYinSales";

        /// <summary>
        /// New Sales Tab按钮下标题
        /// </summary>
        public const string NewSalesTabButtonName = "NewSalesTabButtonName";

        /// <summary>
        /// Item QTY in Sales Tab按钮下标题
        /// </summary>
        public const string ItemQTYinSalesTabButtonName = "ItemQTYinSalesTabButtonName";

        /// <summary>
        /// 已发物品
        /// </summary>
        public const string ShipedItem = "ShipedItem";
        
        /// <summary>
        /// Sales Amount
        /// </summary>
        public const string SalesAmount = "SalesAmount";
        
        /// <summary>
        /// 运费和包装费
        /// </summary>
        public const string PackingandShippingFee = "PackingandShippingFee";
        
        /// <summary>
        /// 物品成本
        /// </summary>
        public const string ProductCost = "ProductCost";
        
        /// <summary>
        /// 成交费
        /// </summary>
        public const string FinalValueFee = "FinalValueFee";
        
        /// <summary>
        ///已发物品返回标题
        /// </summary>
        public const string ShipedItemTabButtonName = "ShipedItemTabButtonName";
        
        /// <summary>
        ///已发物品返回标题
        /// </summary>
        public const string SalesAmountTabButtonName = "SalesAmountTabButtonName";
        
        /// <summary>
        /// 运费和包装费返回标题
        /// </summary>
        public const string ShippingFeeTabButtonName = "ShippingFeeTabButtonName";
        
        /// <summary>
        /// 物品成本返回标题
        /// </summary>
        public const string ProductCostTabButtonName = "ProductCostTabButtonName";
        
        /// <summary>
        ///成交费返回标题
        /// </summary>
        public const string FinalValueFeeTabButtonName = "FinalValueFeeTabButtonName";

        #endregion

        #region Feedback

        /// <summary>
        /// 正评
        /// </summary>
        public const string FeedbackPositiveReceived = "FeedbackPositiveReceived";

        /// <summary>
        /// 中评
        /// </summary>
        public const string FeedbackNeturalReceived = "FeedbackNeturalReceived";

        /// <summary>
        /// 负评
        /// </summary>
        public const string FeedbackNegativeReceived = "FeedbackNegativeReceived";

        /// <summary>
        /// FeedbackPositiveReceived Tab按钮下标题
        /// </summary>
        public const string FeedbackPositiveReceivedTabButtonName = "FeedbackPositiveReceivedTabButtonName";

        /// <summary>
        /// FeedbackNeturalReceived Tab按钮下标题
        /// </summary>
        public const string FeedbackNeturalReceivedTabButtonName = "FeedbackNeturalReceivedTabButtonName";

        /// <summary>
        /// FeedbackNegativeReceived Tab按钮下标题
        /// </summary>
        public const string FeedbackNegativeReceivedTabButtonName = "FeedbackNegativeReceivedTabButtonName";

        #endregion

        #region MoreView

        /// <summary>
        /// 姓名
        /// </summary>
        public const string FullName = "FullName";

        /// <summary>
        /// 同步账号信息
        /// </summary>
        public const string SyncUserinfo = "SyncUserinfo";

        /// <summary>
        /// 关于
        /// </summary>
        public const string About = "About";

        /// <summary>
        /// 检查更新
        /// </summary>
        public const string CheckForVersionUpdates = "CheckForVersionUpdates";

        /// <summary>
        /// 设置
        /// </summary>
        public const string Settings = "Settings";

        /// <summary>
        /// 退出
        /// </summary>
        public const string SignOut = "SignOut";

        /// <summary>
        /// 取消
        /// </summary>
        public const string Cancel = "Cancel";

        /// <summary>
        /// 选择语言
        /// </summary>
        public const string ChooseLanguage = "ChooseLanguage";

        /// <summary>
        /// 语言设置
        /// </summary>
        public const string LanguageSettings = "LanguageSettings";

        /// <summary>
        /// 当前语言
        /// </summary>
        public const string CurrentLanguage = "CurrentLanguage";

        /// <summary>
        /// 同步账号信息成功
        /// </summary>
        public const string SyncUserInfoSuccessful = "SyncUserInfoSuccessful";

        /// <summary>
        /// 同步用户信息失败
        /// </summary>
        public const string SyncUserInfoFailed = "SyncUserInfoFailed";

        /// <summary>
        /// 使用最新版本
        /// </summary>
        public const string LatestVersion = "LatestVersion";

        /// <summary>
        /// 总计
        /// </summary>
        public const string Total = "Total";

        /// <summary>
        /// 其他
        /// </summary>
        public const string Other = "Other";

        /// <summary>
        /// 刊登类型
        /// </summary>
        public const string EbayListType = "EbayListType";

        /// <summary>
        /// 发现新版本
        /// </summary>
        public const string NewVersionFound = "NewVersionFound";

        /// <summary>
        /// 系统异常
        /// </summary>
        public const string SystemIsAbnormal = "SystemIsAbnormal";

        /// <summary>
        /// 用户名或密码无效
        /// </summary>
        public const string InvalidUsernameOrPassword = "InvalidUsernameOrPassword";

        /// <summary>
        /// 是否要立即更新？
        /// </summary>
        public const string DoYouWantToUpdateNow = "DoYouWantToUpdateNow";

        /// <summary>
        /// 是
        /// </summary>
        public const string Yes = "Yes";

        /// <summary>
        /// 否
        /// </summary>
        public const string No = "No";

        #endregion
    }
}
