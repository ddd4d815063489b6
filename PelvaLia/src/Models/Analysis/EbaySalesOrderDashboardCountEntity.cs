/*
 * Carries one named row of count values, one per day column, all held as strings.
 */
namespace PelvaLia.Models.Analysis
{
    public class EbaySalesOrderDashboardCountEntity
    {
        public string Name { get; set; }
        public string TodayCount { get; set; }
        public string YesterdayCount { get; set; }
        public string AnteayerCount { get; set; }
        public string LastWeekTodayCount { get; set; }
    }
}
