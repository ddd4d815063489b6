/*
 * Extends CountryCountEntity with a date, a month text, and week-of-month and week-of-year
 * numbers, so country counts can carry their period.
 */
using System;

namespace PelvaLia.Models
{
    public class TopTenTableCountryCountEntity : CountryCountEntity
    {
        #region Constructors

        public TopTenTableCountryCountEntity()
        {
        }

        #endregion

        #region Properties

        public DateTime Date { get; set; }

        public string Month { get; set; }

        public int WeekOfMonth { get; set; }

        public int WeekOfYear { get; set; }

        #endregion
    }
}
