/*
 * Carries one row of a daily dashboard table: a row name and four counts kept as text, each with a
 * display variant. All four Format properties follow one rule: a value of exactly "0" or "0.00"
 * shows as "-", and anything else is returned as is. The SQLite Ignore attribute keeps those
 * computed properties out of the table mapping, so only the five stored strings are persisted.
 */
using SQLite;

namespace PelvaLia.Models
{
    // Ebay Listing 当日统计
    public class EbayListingDashboardCountEntity
    {
        #region Constructors

        public EbayListingDashboardCountEntity()
        {
        }

        #endregion

        #region Properties

        public string Name { get; set; }

        public string TodayCount { get; set; }

        public string YesterdayCount { get; set; }

        public string AnteayerCount { get; set; }

        public string LastWeekTodayCount { get; set; }

        [Ignore]
        public string TodayCountFormat
        {
            get
            {
                // Only these two literal spellings count as zero, so "0.0" or " 0" is shown
                // unchanged, and a null TodayCount reaches ToString and throws
                // NullReferenceException.
                if (TodayCount == "0" || TodayCount == "0.00")
                    return "-";

                return TodayCount.ToString();
            }
        }

        [Ignore]
        public string YesterdayCountFormat
        {
            get
            {
                if (YesterdayCount == "0" || YesterdayCount == "0.00")
                    return "-";

                return YesterdayCount.ToString();
            }
        }

        [Ignore]
        public string AnteayerCountFormat
        {
            get
            {
                if (AnteayerCount == "0" || AnteayerCount == "0.00")
                    return "-";

                return AnteayerCount.ToString();
            }
        }

        [Ignore]
        public string LastWeekTodayCountFormat
        {
            get
            {
                if (LastWeekTodayCount == "0" || LastWeekTodayCount == "0.00")
                    return "-";

                return LastWeekTodayCount.ToString();
            }
        }

        #endregion
    }
}
