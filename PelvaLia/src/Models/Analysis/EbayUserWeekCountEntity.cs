/*
 * Holds one count for an eBay user name in one week, identified by month, a year string, week of
 * month and week of year.
 */
namespace PelvaLia.Models.Analysis
{
    public class EbayUserWeekCountEntity
    {
        public int Month { get; set; }
        public string MonthName { get; set; }
        public string Year { get; set; }
        public int WeekOfMonth { get; set; }
        public int WeekOfYear { get; set; }
        public string EbayUserName { get; set; }
        public int Count { get; set; }
    }
}
