/*
 * Carries one row of a sales-package table, holding order counts and shipping fees as text for
 * today, yesterday, the day before and the same day last week. RowType marks whether the row is a
 * main row or a data row, and IsShowShippingFee is derived from it.
 */
using PelvaLia.Helpers;
using SQLite;

namespace PelvaLia.Models
{
    public class MobileAnalysisSalesPackageEntity
    {
        public MobileAnalysisSalesPackageEntity()
        {
        }

        [Ignore]
        public bool IsShowShippingFee
        {
            get
            {
                // Only MainRow hides the shipping fee, and since RowType defaults to DataRow, a
                // new row shows it.
                if (RowType == RowType.MainRow)
                    return false;

                return true;
            }
        }

        public RowType RowType { get; set; } = RowType.DataRow;

        public string BigGroupName { get; set; } = string.Empty;

        public string Name { get; set; } = string.Empty;

        public string TodayOrderCount { get; set; } = string.Empty;

        public string TodayShippingFee { get; set; } = string.Empty;

        public string YesterdayOrderCount { get; set; } = string.Empty;

        public string YesterdayShippingFee { get; set; } = string.Empty;

        public string BeforeYesterdayOrderCount { get; set; } = string.Empty;

        public string BeforeYesterdayShippingFee { get; set; } = string.Empty;

        public string SameDayLastWeekOrderCount { get; set; } = string.Empty;

        public string SameDayLastWeekShippingFee { get; set; } = string.Empty;
    }
}
