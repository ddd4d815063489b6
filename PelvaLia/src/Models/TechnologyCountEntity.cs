/*
 * Name and count pairs with a preformatted Percentage string. TechnologyTableCountEntity adds the
 * date, month and week positions for table rows.
 */
using System;

namespace PelvaLia.Models
{
    public class TechnologyCountEntity
    {
        public string Name { get; set; }

        public int Count { get; set; }

        public string Percentage { get; set; }

    }

    public class TechnologyTableCountEntity : TechnologyCountEntity
    {
        public DateTime Date { get; set; }

        public string Month { get; set; }

        public int WeekOfMonth { get; set; }

        public int WeekOfYear { get; set; }
    }
}
