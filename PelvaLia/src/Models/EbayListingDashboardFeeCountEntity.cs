/*
 * Holds one CCode's fee totals as decimals for today, the previous two days and the same day last
 * week, with no display formatting, unlike the string-based dashboard rows.
 */
namespace PelvaLia.Models
{
    // Ebay Listing 收费统计
    public class EbayListingDashboardFeeCountEntity
    {
        #region Constructors

        public EbayListingDashboardFeeCountEntity()
        {
        }

        #endregion

        #region Properties

        public string CCode { get; set; }

        public decimal TodayCount { get; set; }

        public decimal YesterdayCount { get; set; }

        public decimal AnteayerCount { get; set; }

        public decimal LastWeekTodayCount { get; set; }

        #endregion
    }
}
