/*
 * Defines listing counts by seller account: a pie slice by user name with a text percentage,
 * per-date rows by user name, and per-week and per-month rows. The per-date row carries the
 * DateTime with month and week numbers, while the week and month rows add Year as a string and
 * drop the date.
 */
using System;

namespace PelvaLia.Models
{
    public class EbayListingEbayUserPieCountEntity
    {
        #region Constructors

        public EbayListingEbayUserPieCountEntity()
        {
        }

        #endregion

        #region Properties

        public string EbayUserName { get; set; }

        public int Count { get; set; }

        public string Percentage { get; set; }

        #endregion
    }

    public class EbayListingEbayUserCountEntity
    {
        #region Constructors

        public EbayListingEbayUserCountEntity()
        {
        }

        #endregion

        #region Properties

        public DateTime Date { get; set; }

        public int Month { get; set; }

        public string MonthName { get; set; }

        public int WeekOfMonth { get; set; }

        public int WeekOfYear { get; set; }

        public string EbayUserName { get; set; }

        public int Count { get; set; }

        #endregion
    }

    public class EbayListingEbayUserWeekCountEntity
    {
        #region Constructors

        public EbayListingEbayUserWeekCountEntity()
        {
        }

        #endregion

        #region Properties

        public int Month { get; set; }

        public string MonthName { get; set; }

        public string Year { get; set; }

        public int WeekOfMonth { get; set; }

        public int WeekOfYear { get; set; }

        /// <summary>
        /// Week and month rows identify the account by EbayUserKey held as a string, whereas the
        /// pie and per-date rows use EbayUserName, so rows of these shapes share no common field to
        /// match on.
        /// </summary>
        public string EbayUserKey { get; set; }

        public int Count { get; set; }

        #endregion
    }

    public class EbayListingEbayUserMonthCountEntity
    {
        #region Constructors

        public EbayListingEbayUserMonthCountEntity()
        {
        }

        #endregion

        #region Properties

        public int Month { get; set; }

        public string MonthName { get; set; }

        public string Year { get; set; }

        public string EbayUserKey { get; set; }

        public int Count { get; set; }

        #endregion
    }
}
