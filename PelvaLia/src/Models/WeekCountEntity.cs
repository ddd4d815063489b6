/*
 * Count keyed by week position within the month and within the year.
 */
namespace PelvaLia.Models
{
    public class WeekCountEntity
    {
        public int WeekOfMonth { get; set; }

        public int WeekOfYear { get; set; }

        public int Count { get; set; }
    }
}
