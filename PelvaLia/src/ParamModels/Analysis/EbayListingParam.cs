/*
 * Request shapes for listing, GTC, sales and package analysis queries. Several build on each other
 * by inheritance: BasePeriodTimeParam gives its user and site lists to the day, month and week
 * counters, and the GTC chain goes from count to table count (adding MsCCode) to list (adding a
 * DateTime). Lists with an initializer are created fresh for each instance, so changing one
 * request's defaults never touches another's.
 */
using System;
using System.Collections.Generic;

namespace PelvaLia.ParamModels.Analysis
{
    /// <summary>
    /// Names its site list EbaySiteID, while the other request classes here use EbaySites.
    /// </summary>
    public class BasePeriodTimeParam
    {
        public List<Guid> EbayUserKeys { get; set; }
        public List<int> EbaySiteID { get; set; }
    }

    public class DateCountParam : BasePeriodTimeParam
    {
        public int Days { get; set; }
        public int TimeZone { get; set; }
    }

    public class MonthCountParam : BasePeriodTimeParam
    {
        public int Months { get; set; }
        public int TimeZone { get; set; }
    }
    public class WeekCountParam : BasePeriodTimeParam
    {
        public int TimeZone { get; set; }
    }
    public class TimeFrameCountParam
    {
        public List<Guid> EbayUserKeys { get; set; }
        public List<int> EbaySites { get; set; }
        public List<int> EbayListTypes { get; set; }
        public DateTime StartDate { get; set; }
        public DateTime EndDate { get; set; }
        public int TimeZone { get; set; }
        public int DateType { get; set; }
    }

    /// <summary>
    /// Takes every member of EbayListingDistributionCountParam and adds MsCCode.
    /// </summary>
    public class EbayListingDistributionEbayUserEbaySiteCountParam : EbayListingDistributionCountParam
    {
        public string MsCCode { get; set; }
    }

    public class EbayListingCountParam
    {
        public List<Guid> EbayUserKeys { get; set; }
        /// <summary>
        /// Starts as an empty list rather than null, so it can be enumerated without a null check
        /// when the caller omits it.
        /// </summary>
        public List<int> EbaySites { get; set; } = new List<int>();
        /// <summary>
        /// When the caller omits the list types, the request carries 1, 8 and 9.
        /// </summary>
        public List<int> EbayListTypes { get; set; } = new List<int>() { 1, 8, 9 };
        public DateTime StartDate { get; set; }
        public DateTime EndDate { get; set; }
        public string CategoryName { get; set; }
        public int TimeZone { get; set; }
        public int Type { get; set; }
        public string MsCCode { get; set; }
        public int DateType { get; set; }
        /// <summary>
        /// PageSize and CurrentPage are plain ints with no initializer, so they start at 0, not at
        /// PagerEntity's 15 and 1.
        /// </summary>
        public int PageSize { get; set; }
        public int CurrentPage { get; set; }
    }
    public class EbayMarketingGetParam
    {
        public List<Guid> EbayUserKeys { get; set; }
        public List<int> EbaySites { get; set; }
        public string MsCCode { get; set; }
        public List<int> EbayListTypes { get; set; } = new List<int>() { 1, 8, 9 };
        /// <summary>
        /// Defaults to -1 when the caller sets no duration; EbayListTypes above has the same 1, 8,
        /// 9 default as EbayListingCountParam.
        /// </summary>
        public int Duration { get; set; } = -1;
    }

    public class EbayListingGTCCountParam
    {
        public List<Guid> EbayUserKeys { get; set; }
        public List<int> EbaySites { get; set; } //Ebay Site ID列表
        public int TimeZone { get; set; }
        public DateTime NowTime { get; set; } = Helpers.DateTimeHelper.DefaultDateTime;
    }
    public class EbayListingGTCTableCountParam : EbayListingGTCCountParam
    {
        public string MsCCode { get; set; }
    }

    public class EbayListingGTCListParam : EbayListingGTCTableCountParam
    {
        public DateTime DateTime { get; set; }
    }
    public class SalesDistributionCountParam
    {
        public List<Guid> EbayUserKeys { get; set; }
        public List<int> EbaySites { get; set; }
        public DateTime StartDate { get; set; }
        public DateTime EndDate { get; set; }
        public List<int> EbayListTypes { get; set; }
        public string CategoryName { get; set; }
        public int TimeZone { get; set; }
        public int Type { get; set; }
        public string MsCCode { get; set; }
    }
    /// <summary>
    /// Inherits from SalesDistributionEbaySiteSKUCountParam and adds MsCCode.
    /// </summary>
    public class SalesDistributionEbayUserEbaySiteCountParam : SalesDistributionEbaySiteSKUCountParam
    {
        public string MsCCode { get; set; }
    }
    /// <summary>
    /// Inherits the same base as the class above but adds a site list instead of MsCCode.
    /// </summary>
    public class SalesDistributionEbayUserSKUCountParam : SalesDistributionEbaySiteSKUCountParam
    {
        public List<int> EbaySites { get; set; }
    }
    /// <summary>
    /// Adds no members, so it carries exactly the fields of SalesPackageCountEntity.
    /// </summary>
    public class SalesPackageCountParam : SalesPackageCountEntity
    {
    }
    /// <summary>
    /// Holds a date split into month, week and year parts, with a user name, carrier and service,
    /// plus a Count and Fee; Year is a string while Month and the week numbers are ints.
    /// </summary>
    public class SalesPackageEbayUserCarrierCountEntity
    {
        public DateTime Date { get; set; }
        public int Month { get; set; }
        public string MonthName { get; set; }
        public int WeekOfMonth { get; set; }
        public int WeekOfYear { get; set; }
        public string Year { get; set; }
        public string EbayUserName { get; set; }
        public int Count { get; set; }
        public decimal Fee { get; set; }
        public string CCode { get; set; }
        public string CarrierName { get; set; }
        public string ServiceName { get; set; }
    }
}
