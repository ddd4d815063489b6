/*
 * A named value per year. MonthNameFormat joins Year and Name with a hyphen, and DayNameFormat
 * parses Name as a date and reformats it with DateTimeHelper.MMddFormat.
 */
using PelvaLia.Helpers;
using System;

namespace PelvaLia.Models
{
    public class TimeFrameCountEntity
    {
        public string Name { get; set; }

        public string Year { get; set; }

        public int Value { get; set; }

        public string MonthNameFormat => Year + "-" + Name;

        public string DayNameFormat
        {
            get
            {
                var time = DateTimeHelper.DefaultDateTime;
                // DateTime.TryParse reads Name using the current culture's date rules.
                DateTime.TryParse(Name, out time);
                return time.ToString(DateTimeHelper.MMddFormat);
            }
        }

    }
}
