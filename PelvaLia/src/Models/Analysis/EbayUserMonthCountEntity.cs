/*
 * Holds one count for an eBay user name in one month, with the year kept as a string.
 */
namespace PelvaLia.Models.Analysis
{
    public class EbayUserMonthCountEntity
    {
        public int Month { get; set; }
        public string MonthName { get; set; }
        public string Year { get; set; }
        public string EbayUserName { get; set; }
        public int Count { get; set; }
    }
}
