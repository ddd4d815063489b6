/*
 * Defines the shapes for listing counts grouped by list type at four levels: a pie slice with a
 * text percentage, per-date rows, per-week rows and per-month rows. The per-date type carries a
 * DateTime plus month and week numbers, while the week and month types drop the date and add Year
 * as a string. None of the types holds logic, and each pairs EbayListType and its display name
 * with a count.
 */
using System;

namespace PelvaLia.Models
{
    public class EbayListingEbayListTypePieCountEntity
    {
        #region Constructors

        public EbayListingEbayListTypePieCountEntity()
        {
        }

        #endregion

        #region Properties

        public string EbayListName { get; set; }

        public int EbayListType { get; set; }

        public int Count { get; set; }

        public string Percentage { get; set; }

        #endregion
    }

    public class EbayListingEbayListTypeCountEntity
    {
        #region Constructors

        public EbayListingEbayListTypeCountEntity()
        {
        }

        #endregion

        #region Properties

        public DateTime Date { get; set; }

        public int Month { get; set; }

        public string MonthName { get; set; }

        public int WeekOfMonth { get; set; }

        public int WeekOfYear { get; set; }

        public string EbayListName { get; set; }

        public int EbayListType { get; set; }

        public int Count { get; set; }

        #endregion
    }

    /// <summary>
    /// Week rows hold both WeekOfMonth and WeekOfYear next to the month, so a row can be placed
    /// within its month or across the year.
    /// </summary>
    public class EbayListingEbayListTypeWeekCountEntity
    {
        #region Constructors

        public EbayListingEbayListTypeWeekCountEntity()
        {
        }

        #endregion

        #region Properties

        public int Month { get; set; }

        public string MonthName { get; set; }

        public string Year { get; set; }

        public int WeekOfMonth { get; set; }

        public int WeekOfYear { get; set; }

        public string EbayListName { get; set; }

        public int EbayListType { get; set; }

        public int Count { get; set; }

        #endregion
    }

    public class EbayListingEbayListTypeMonthCountEntity
    {
        #region Constructors

        public EbayListingEbayListTypeMonthCountEntity()
        {
        }

        #endregion

        #region Properties

        public int Month { get; set; }

        public string MonthName { get; set; }

        public string Year { get; set; }

        public string EbayListName { get; set; }

        public int EbayListType { get; set; }

        public int Count { get; set; }

        #endregion
    }
}
