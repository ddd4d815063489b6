/*
 * Defines site-based count shapes: a site lookup pair, a pie slice with a text percentage, and
 * count rows at several levels of time. The date, week and month rows repeat the list-type count
 * shapes field for field, keyed by site name and ID instead. The types only store values and
 * contain no conversion between levels.
 */
using System;

namespace PelvaLia.Models
{
    /// <summary>
    /// Unlike the other count rows here, Month is a string and there are no week fields, so this
    /// row carries a date, month text, year text and the site count.
    /// </summary>
    public class EbaySiteCountEntity
    {
        #region Constructors

        public EbaySiteCountEntity()
        {
        }

        #endregion

        #region Properties

        public DateTime Date { get; set; }

        public string Month { get; set; }

        public string Year { get; set; }

        public string EbaySite { get; set; }

        public int EbaySiteID { get; set; }

        public int Count { get; set; }

        #endregion
    }

    /// <summary>
    /// Holds only a site name and ID with no count, as a plain lookup pair.
    /// </summary>
    public class EbaySiteEntity
    {
        #region Constructors

        public EbaySiteEntity()
        {
        }

        #endregion

        #region Properties

        public string EbaySite { get; set; }

        public int EbaySiteID { get; set; }

        #endregion
    }

    public class EbaySitePieCountEntity
    {
        #region Constructors

        public EbaySitePieCountEntity()
        {
        }

        #endregion

        #region Properties

        public string EbaySite { get; set; }

        public int EbaySiteID { get; set; }

        public int Count { get; set; }

        public string Percentage { get; set; }
               
        #endregion
    }

    public class EbaySiteDateCountEntity
    {
        #region Constructors

        public EbaySiteDateCountEntity()
        {
        }

        #endregion

        #region Properties

        /// <summary>
        /// The per-date row keeps the DateTime together with its numeric month, month name and both
        /// week numbers, so each row already carries every key the week and month rows use.
        /// </summary>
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

    public class EbaySiteWeekCountEntity
    {
        #region Constructors

        public EbaySiteWeekCountEntity()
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

    public class EbaySiteMonthCountEntity
    {
        #region Constructors

        public EbaySiteMonthCountEntity()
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
