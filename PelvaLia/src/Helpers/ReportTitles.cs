/*
 * Fixed Chinese report titles grouped by report area; they are literal strings, not I18N lookups,
 * so they stay the same whatever language the user picks.
 */
namespace PelvaLia.Helpers
{
    public class ReportTitles
    {
        #region Shipped

        public const string ShippedItem = "已发物品";

        /// <summary>
        /// ShippedSalesAmount and SalesAmount hold the same text, as do ShippedeBayFVF and EbayFVF,
        /// so a title alone does not tell the Shipped and Sales reports apart.
        /// </summary>
        public const string ShippedSalesAmount = "销售总额";

        public const string ShippedActualShippingFee = "运费和包装费";

        public const string ShippedProductCost = "物品成本";

        public const string ShippedeBayFVF = "成交费";

        #endregion

        #region Feedback

        public const string FeedbackPositiveReceived = "正评";

        public const string FeedbackNeturalReceived = "中评";

        public const string FeedbackNegativeReceived = "负评";

        #endregion

        #region Listing

        public const string Listing = "新的刊登";

        public const string ListingEbayFee = "新的刊登费用";

        public const string ListingEnd = "结束的刊登";

        public const string ListingEndSold = "结束并卖出的刊登";

        #endregion

        #region Sales
        public const string SalesQTY = "新的销售单";

        public const string SalesItemQTY = "销售单中的物品数量";

        public const string SalesAmount = "销售总额";

        public const string EbayFVF = "成交费";

        #endregion

        #region Visit

        /// <summary>
        /// Each Visit title has a Top10 partner that wraps the same noun in a top-ten-by-visits
        /// phrase.
        /// </summary>
        public const string VisitCountry = "国家";

        public const string Top10VisitCountry = "访问量排名前十的国家";

        /// <summary>
        /// VisitOS and Top10VisitOS keep the Latin "OS" inside the Chinese text.
        /// </summary>
        public const string VisitOS = "OS";

        public const string Top10VisitOS = "访问量排名前十的OS";

        public const string VisitBrowser = "浏览器";

        public const string Top10VisitBrowser = "访问量排名前十的浏览器";
        
        public const string VisitDevices = "设备";

        public const string Top10VisitDevices = "访问量排名前十的设备";

        public const string VisitDevicesType = "设备类型";

        public const string Top10VisitDevicesType = "访问量排名前十的设备类型";
        #endregion
    }
}
