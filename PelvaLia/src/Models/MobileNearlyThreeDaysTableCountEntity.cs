/*
 * Carries one row of a three-day comparison table, holding counts as text for today, yesterday,
 * the day before and the same day last week. RowType, BigGroupIndex and SmallGroupIndex, with
 * their group names, place the row within a grouped layout. The Format properties turn the exact
 * strings "0" and "0.00" into "-". Like them, IsFeeField is Ignore-marked, so SQLite does not map
 * it.
 */
using PelvaLia.Helpers;
using SQLite;

namespace PelvaLia.Models
{
    public class MobileNearlyThreeDaysTableCountEntity
    {
        #region Constructors

        public MobileNearlyThreeDaysTableCountEntity()
        {
        }

        #endregion

        #region Properties

        public RowType RowType { get; set; } = RowType.DataRow;

        public int BigGroupIndex { get; set; }

        public int SmallGroupIndex { get; set; }

        /// <summary>
        /// Ignore makes this flag in-memory only, so a row read back from SQLite has it false.
        /// </summary>
        [Ignore]
        public bool IsFeeField { get; set; }

        public string BigGroupName { get; set; } = string.Empty;

        public string SmallGroupName { get; set; } = string.Empty;

        public string Name { get; set; } = string.Empty;

        public string TodayCount { get; set; } = string.Empty;

        public string YesterdayCount { get; set; } = string.Empty;

        public string BeforeYesterdayCount { get; set; } = string.Empty;

        public string SameDayLastWeekCount { get; set; } = string.Empty;

        #endregion

        #region Properties - Format
        [Ignore]
        public string TodayCountFormat
        {
            get
            {
                if (TodayCount == "0" || TodayCount == "0.00")
                    return "-";

                // Other values pass through untouched, so the empty default stays empty and a null
                // stays null rather than throwing.
                return TodayCount;
            }
        }

        [Ignore]
        public string YesterdayCountFormat
        {
            get
            {
                if (YesterdayCount == "0" || YesterdayCount == "0.00")
                    return "-";

                return YesterdayCount;
            }
        }

        [Ignore]
        public string BeforeYesterdayCountFormat
        {
            get
            {
                if (BeforeYesterdayCount == "0" || BeforeYesterdayCount == "0.00")
                    return "-";

                return BeforeYesterdayCount;
            }
        }

        [Ignore]
        public string SameDayLastWeekCountFormat
        {
            get
            {
                if (SameDayLastWeekCount == "0" || SameDayLastWeekCount == "0.00")
                    return "-";

                return SameDayLastWeekCount;
            }
        }
        #endregion
    }
}
