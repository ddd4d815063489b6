/*
 * A count of items recorded for one calendar date.
 */
using System;

namespace PelvaLia.Models
{
    public class DateCountEntity
    {
        public DateTime Date { get; set; }

        public int Count { get; set; }
    }
}
