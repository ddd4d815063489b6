/*
 * Holds one count for an eBay user name on a date, together with that date's month, month name and
 * week numbers.
 */
using System;

namespace PelvaLia.Models.Analysis
{
    public class EbayUserDateCountEntity
    {
        public DateTime Date { get; set; }
        public int Month { get; set; }
        public string MonthName { get; set; }
        public int WeekOfMonth { get; set; }
        public int WeekOfYear { get; set; }
        public string EbayUserName { get; set; }
        public int Count { get; set; }
    }
}
