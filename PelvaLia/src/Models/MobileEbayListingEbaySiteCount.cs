/*
 * Defines listing counts by site at per-date, per-week and per-month levels, each pairing EbaySite
 * and EbaySiteID with a Count. The per-date row carries the DateTime with its numeric month, month
 * name and week numbers. The week row drops the date and adds Year as a string, and the month row
 * also drops the week numbers. These types repeat the EbaySiteDateCountEntity,
 * EbaySiteWeekCountEntity and EbaySiteMonthCountEntity shapes field for field.
 */
using System;

namespace PelvaLia.Models
{
    public class EbayListingEbaySiteCountEntity
    {
        #region Constructors

        public EbayListingEbaySiteCountEntity()
        {
        }

        #endregion

        #region Properties

        public DateTime Date { get; set; }

        public int Month { get; set; }

        public string MonthName { get; set; }

        public int WeekOfMonth { get; set; }

        public int WeekOfYear { get; set; }

        public string EbaySite { get; set; }

        public int EbaySiteID { get; set; }

        public int Count { get; set; }

        #endregion
    }

    public class EbayListingEbaySiteWeekCountEntity
    {
        #region Constructors

        public EbayListingEbaySiteWeekCountEntity()
        {
        }

        #endregion

        #region Properties

        public int Month { get; set; }

        public string MonthName { get; set; }

        public string Year { get; set; }

        public int WeekOfMonth { get; set; }

        public int WeekOfYear { get; set; }

        public string EbaySite { get; set; }

        public int EbaySiteID { get; set; }

        public int Count { get; set; }

        #endregion
    }

    /// <summary>
    /// Month rows keep no week fields, so one row stands for a whole month of one site.
    /// </summary>
    public class EbayListingEbaySiteMonthCountEntity
    {
        #region Constructors

        public EbayListingEbaySiteMonthCountEntity()
        {
        }

        #endregion

        #region Properties

        public int Month { get; set; }

        public string MonthName { get; set; }

        public string Year { get; set; }

        public string EbaySite { get; set; }

        public int EbaySiteID { get; set; }

        public int Count { get; set; }

        #endregion
    }
}
