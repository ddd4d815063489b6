/*
 * Holds the server base addresses and the relative endpoint paths. The base is read from the
 * "ApiBaseUrl" preference on every access and trimmed of spaces and trailing slashes. A changed
 * setting therefore applies to the next request without a restart. Every path is a constant
 * starting with a slash, so joining one to either base gives exactly one slash.
 */
using Xamarin.Essentials;

namespace PelvaLia.Config
{
    /// <summary>
    /// 后台地址与接口路径。基础地址来自设置 "ApiBaseUrl"，每次读取。
    /// </summary>
    public static class APIConfig
    {
        /// <summary>
        /// Example: a stored " abc// " trims to "abc//" and then to "abc". A missing key yields "",
        /// so PAAPIUrl becomes just "/api". The ?? guards against a null stored value.
        /// </summary>
        private static string BaseUrl => (Preferences.Get("ApiBaseUrl", "") ?? "").Trim().TrimEnd('/');

        /// <summary>
        /// Recomputed from BaseUrl on each get; with the base "abc" this is "abc/api".
        /// </summary>
        public static string PAAPIUrl => BaseUrl + "/api";
        /// <summary>
        /// Same value as BaseUrl, without the "/api" suffix.
        /// </summary>
        public static string BaseIS4Url => BaseUrl;
        /// <summary>
        /// A const is copied into referencing assemblies at compile time, so changing it means
        /// rebuilding those callers.
        /// </summary>
        public const int AppApiVersion = 1;

        /// <summary>
        /// The only path here without a "/Mobile" prefix.
        /// </summary>
        public const string TokenUrl = "/connect/token";

        // 用户 / 系统
        public const string GetUserDetailInfoUrl = "/Mobile/User/GetUserDetailInfo";
        /// <summary>
        /// The user paths sit under /Mobile/User and the device paths under /Mobile/UserDevice.
        /// Register, activate and resend-email are separate endpoints.
        /// </summary>
        public const string RegisterUserUrl = "/Mobile/User/Register";
        public const string ActivateUserUrl = "/Mobile/User/Activate";
        public const string UserReSendEmailUrl = "/Mobile/User/ReSendEmail";
        public const string AddUserDeviceUrl = "/Mobile/UserDevice/Add";
        public const string DeleteUserDeviceUrl = "/Mobile/UserDevice/Delete";
        /// <summary>
        /// Listed with the user and system paths, but served under the EbayUser segment.
        /// </summary>
        public const string GetEbayUserShortNameListUrl = "/Mobile/EbayUser/GetShortNameList";
        public const string GetMobileVersionUrl = "/Mobile/MobileVersion/Get";
        /// <summary>
        /// Under CrossCurrencyExchangeRate, unlike the user paths around it.
        /// </summary>
        public const string SearchCrossCurrencyExchangeRateAllCCodeUrl = "/Mobile/CrossCurrencyExchangeRate/SearchAllCCode";

        // 内购
        public const string GetTheLastMobileInAppPurchaseRecordUrl = "/Mobile/MobileInAppPurchaseRecord/GetTheLast";
        /// <summary>
        /// VerifyAndAdd and Verify below are distinct paths under the same purchase-record segment;
        /// the shorter one is not an alias.
        /// </summary>
        public const string VerifyAndAddPurchaseUrl = "/Mobile/MobileInAppPurchaseRecord/VerifyAndAdd";
        public const string VerifyPurchaseUrl = "/Mobile/MobileInAppPurchaseRecord/Verify";

        // 意见反馈 / 系统消息
        public const string AddMobileCommentUrl = "/Mobile/MobileComment/Add";
        /// <summary>
        /// Feedback and system-message paths use the MobileComment and MobileMessage segments; the
        /// last two paths in this group use MobileReadMessage.
        /// </summary>
        public const string SearchMobileCommentUrl = "/Mobile/MobileComment/Search";
        public const string SearchMobileMessageUrl = "/Mobile/MobileMessage/Search";
        public const string GetMobileMessageUrl = "/Mobile/MobileMessage/Get";
        public const string AddReadMessageUrl = "/Mobile/MobileReadMessage/Add";
        /// <summary>
        /// Shares the MobileReadMessage segment with AddReadMessageUrl.
        /// </summary>
        public const string UpdateMessageIsNotDisplayUrl = "/Mobile/MobileReadMessage/UpdateIsNotDisplay";

        // 访问分析
        public const string GetTimeCountUrl = "/Mobile/Visit/GetTimeCount";
        /// <summary>
        /// Visit paths come in pairs: a TopTen path and a matching path ending in Table, each a
        /// separate endpoint.
        /// </summary>
        public const string GetTimeFrameCountUrl = "/Mobile/Visit/GetTimeFrameCount";
        public const string GetCountryCountTopTenUrl = "/Mobile/Visit/GetCountryCountTopTen";
        public const string GetCountryCountTopTenTableUrl = "/Mobile/Visit/GetCountryCountTopTenTable";
        public const string GetTechnologyCountTopTenOSUrl = "/Mobile/Visit/GetTechnologyCountTopTenOS";
        public const string GetTechnologyCountTopTenOSTableUrl = "/Mobile/Visit/GetTechnologyCountTopTenOSTable";
        public const string GetTechnologyCountTopTenDeviceUrl = "/Mobile/Visit/GetTechnologyCountTopTenDevice";
        public const string GetTechnologyCountTopTenDeviceTableUrl = "/Mobile/Visit/GetTechnologyCountTopTenDeviceTable";
        public const string GetTechnologyCountTopTenBrowserUrlUrl = "/Mobile/Visit/GetTechnologyCountTopTenBrowser";
        public const string GetTechnologyCountTopTenBrowserTableUrl = "/Mobile/Visit/GetTechnologyCountTopTenBrowserTable";
        public const string GetTechnologyCountTopTenDeviceTypeUrl = "/Mobile/Visit/GetTechnologyCountTopTenDeviceType";
        public const string GetTechnologyCountTopTenDeviceTypeTableUrl = "/Mobile/Visit/GetTechnologyCountTopTenDeviceTypeTable";

        // 刊登分析
        public const string GetEbayListingDashboardCountCountUrl = "/Mobile/EbayListing/GetDashboardCount";
        /// <summary>
        /// EbayListing paths mostly pair a Pie path with one without Pie for the same grouping,
        /// such as EbaySite, EbayUser and ListType.
        /// </summary>
        public const string GetEbayListingDashboardEbaySiteCountUrl = "/Mobile/EbayListing/GetDashboardEbaySiteCount";
        public const string GetEbayListingEbaySitePieCountUrl = "/Mobile/EbayListing/GetEbaySitePieCount";
        public const string GetEbayListingEbaySiteCountUrl = "/Mobile/EbayListing/GetEbaySiteCount";
        public const string GetEbayListingEbayUserPieCountUrl = "/Mobile/EbayListing/GetEbayUserPieCount";
        public const string GetEbayListingEbayUserCountUrl = "/Mobile/EbayListing/GetEbayUserCount";
        public const string GetEbayListingEbayListTypePieCountUrl = "/Mobile/EbayListing/GetEbayListTypePieCount";
        public const string GetEbayListingEbayListTypeCountUrl = "/Mobile/EbayListing/GetEbayListTypeCount";
        /// <summary>
        /// The combined user-site path and the two SKU paths have no Pie counterpart.
        /// </summary>
        public const string GetEbayListingEbayUserEbaySiteCountUrl = "/Mobile/EbayListing/GetEbayUserEbaySiteCount";
        public const string GetEbayListingSKUEbaySiteCountUrl = "/Mobile/EbayListing/GetSKUEbaySiteCount";
        public const string GetEbayListingSKUEbayUserCountUrl = "/Mobile/EbayListing/GetSKUEbayUserCount";
        /// <summary>
        /// The GTC group has two Get paths and two Search paths, all under EbayListing.
        /// </summary>
        public const string GetEbayListingGTCCountUrl = "/Mobile/EbayListing/GetGTCCount";
        public const string GetEbayListingGTCTableCountUrl = "/Mobile/EbayListing/GetGTCTableCount";
        public const string SearchEbayListingGTCListUrl = "/Mobile/EbayListing/SearchGTCList";
        public const string SearchEbayListingGTCSKUUrl = "/Mobile/EbayListing/SearchGTCSKU";
        /// <summary>
        /// Marketing paths; the SKU variant is a separate endpoint.
        /// </summary>
        public const string GetEbayListingMarketingCountUrl = "/Mobile/EbayListing/GetMarketingCount";
        public const string GetEbayListingSKUMarketingCountUrl = "/Mobile/EbayListing/GetSKUMarketingCount";

        // 销售 / 物流分析
        public const string GetEbaySalesOrderDashboardCountUrl = "/Mobile/SalesOrder/GetDashboardCount";
        /// <summary>
        /// The same Pie and non-Pie pairing appears again, under the SalesOrder segment.
        /// </summary>
        public const string GetEbaySalesOrderEbaySitePieCountUrl = "/Mobile/SalesOrder/GetEbaySitePieCount";
        public const string GetEbaySalesOrderEbaySiteCountUrl = "/Mobile/SalesOrder/GetEbaySiteCount";
        public const string GetEbaySalesOrderEbayUserPieCountUrl = "/Mobile/SalesOrder/GetEbayUserPieCount";
        public const string GetEbaySalesOrderEbayUserCountUrl = "/Mobile/SalesOrder/GetEbayUserCount";
        /// <summary>
        /// The member name lacks SalesOrder, but the path sits under /Mobile/SalesOrder.
        /// </summary>
        public const string GetEbayUserAgingCountUrl = "/Mobile/SalesOrder/GetEbayUserAgingCount";
        /// <summary>
        /// Member names start with GetSales, but the paths split between the SalesDistribution
        /// segment here and SalesPackage from GetSalesPackage onward.
        /// </summary>
        public const string GetSalesEbayUserEbaySiteCountUrl = "/Mobile/SalesDistribution/GetEbayUserEbaySiteCount";
        public const string GetSalesEbaySiteSKUCountUrl = "/Mobile/SalesDistribution/GetEbaySiteSKUCount";
        public const string GetSalesEbayUserSKUCountUrl = "/Mobile/SalesDistribution/GetEbayUserSKUCount";
        public const string GetSalesEbayUserCountryCountUrl = "/Mobile/SalesDistribution/GetEbayUserCountryCount";
        public const string GetSalesEbaySiteCountryCountUrl = "/Mobile/SalesDistribution/GetEbaySiteCountryCount";
        public const string GetSalesCarrierServiceCountryCountUrl = "/Mobile/SalesDistribution/GetCarrierServiceCountryCount";
        public const string GetSalesPackageEbayUserCarrierCountUrl = "/Mobile/SalesPackage/GetEbayUserCarrierCount";
        public const string GetSalesPackageEbayUserShippingCountUrl = "/Mobile/SalesPackage/GetEbayUserShippingCount";
        public const string GetSalesPackageCarrierShippingCountUrl = "/Mobile/SalesPackage/GetCarrierShippingCount";

        // eBay 消息
        public const string SearchEbayMsgCustomUrl = "/Mobile/EbayMsg/SearchCustom";
        /// <summary>
        /// Most message actions sit under /Mobile/EbayMsg; the queue, folder, tag and template
        /// paths follow under their own segments.
        /// </summary>
        public const string SearchEbayMsgSyncUrl = "/Mobile/EbayMsg/SearchSync";
        public const string SearchRelatedEbayMsgUrl = "/Mobile/EbayMsg/SearchRelated";
        public const string SearchEbayUserUnreadCountUrl = "/Mobile/EbayMsg/SearchEbayUserUnreadCount";
        public const string GetEbayMsgMenuCountUrl = "/Mobile/EbayMsg/GetMenuCount";
        public const string SearchEbayMsgCategoryCountUrl = "/Mobile/EbayMsg/SearchCategoryCount";
        public const string DeleteEbayMsgUrl = "/Mobile/EbayMsg/Delete";
        public const string ReadEbayMsgUrl = "/Mobile/EbayMsg/Read";
        public const string MoveEbayMsgUrl = "/Mobile/EbayMsg/Move";
        /// <summary>
        /// Flag and EbayFlagged are two separate endpoints.
        /// </summary>
        public const string FlagEbayMsgUrl = "/Mobile/EbayMsg/Flag";
        public const string EbayFlaggedEbayMsgUrl = "/Mobile/EbayMsg/EbayFlagged";
        public const string SendEbayMsgUrl = "/Mobile/EbayMsg/Send";
        public const string ReplyEbayMsgUrl = "/Mobile/EbayMsg/Reply";
        /// <summary>
        /// Tag updates and deletes go through EbayMsg, while the tag search below uses EbayMsgTag.
        /// </summary>
        public const string UpdateEbayMsgTagUrl = "/Mobile/EbayMsg/UpdateTag";
        public const string DeleteEbayMsgTagUrl = "/Mobile/EbayMsg/DeleteTag";
        public const string SearchEbayMsgQueueUrl = "/Mobile/EbayMsgQueue/Search";
        public const string GetEbayMsgQueueCountUrl = "/Mobile/EbayMsgQueue/GetCount";
        public const string DeleteEbayMsgQueueUrl = "/Mobile/EbayMsgQueue/Delete";
        /// <summary>
        /// The name contains EbayMsg, but this path belongs to the EbayMsgQueue segment.
        /// </summary>
        public const string ResentEbayMsgUrl = "/Mobile/EbayMsgQueue/Resent";
        /// <summary>
        /// EbayMsgPAFolder and EbayMsgFolder are different segments, and each has its own
        /// SearchCustom path.
        /// </summary>
        public const string SearchEbayMsgPAFolderCustomUrl = "/Mobile/EbayMsgPAFolder/SearchCustom";
        public const string SearchEbayMsgFolderCustomUrl = "/Mobile/EbayMsgFolder/SearchCustom";
        public const string SearchEbayMsgTagCustomUrl = "/Mobile/EbayMsgTag/SearchCustom";
        public const string SearchEbayMsgTemplateUrl = "/Mobile/EbayMsgTemplate/Search";
        public const string GetEbayMsgTemplateUrl = "/Mobile/EbayMsgTemplate/Get";
        /// <summary>
        /// System templates come from the MsgTemplate segment, not EbayMsgTemplate.
        /// </summary>
        public const string GetAllSystemMsgTemplateUrl = "/Mobile/MsgTemplate/GetAllSystem";
    }
}
