/*
 * Converts a dateValue string into a start or end DateTime. The current UTC time, shifted by
 * UserInfoPreferences.TimeZone hours, supplies the year and is the result for any other DateType.
 */
using System;
namespace PelvaLia.Helpers
{
    public static class StatisticsDateTimeHelper
    {
        public static DateTime GetStatisticsStartDateTime(DateType dateType, string dateValue)
        {
            DateTime date = DateTime.UtcNow.AddHours(UserInfoPreferences.TimeZone);

            switch (dateType)
            {
                case DateType.Day: return Convert.ToDateTime(date.Year.ToString() + "-" + dateValue);
                case DateType.Week: return Convert.ToDateTime(date.Year.ToString() + "-" + dateValue);
                // A value of the form YY年M月 becomes 20YY-M-01. Convert.ToDateTime parses it with
                // the current culture and throws FormatException on text it cannot read.
                case DateType.Month: return Convert.ToDateTime("20" + dateValue.Replace("年", "-").Replace("月", "-") + "01");
            }

            return date;
        }

        public static DateTime GetStatisticsEndDateTime(DateType dateType, string dateValue)
        {
            DateTime date = DateTime.UtcNow.AddHours(UserInfoPreferences.TimeZone);

            switch (dateType)
            {
                case DateType.Day: return Convert.ToDateTime(date.Year.ToString() + "-" + dateValue + " 23:59:59");
                // A week ends at the Monday of the parsed day's week plus seven days, which is the
                // next Monday at midnight. A day ends at 23:59:59, and a month ends at the 1st of
                // the next month.
                case DateType.Week: CustomDateHelper week = new CustomDateHelper(Convert.ToDateTime(date.Year.ToString() + "-" + dateValue)); return Convert.ToDateTime(week.StartDateOfthisWeek).AddDays(7);
                case DateType.Month: DateTime dateTime = Convert.ToDateTime("20" + dateValue.Replace("年", "-").Replace("月", "-") + "01"); return dateTime.AddMonths(1);
            }

            return date;
        }
    }
}
