/*
 * Turns one supplied DateTime into a set of yyyy-MM-dd strings for reporting ranges, all computed
 * once in the constructor and exposed as settable properties. Week boundaries treat Monday as the
 * first day. GetDays maps the weekday to 1 for Monday through 7 for Sunday, and each week start
 * subtracts that number plus a multiple of seven from the input. Month boundaries come from the
 * first day of a month. The time of day survives only in Now.
 */
using System;

namespace PelvaLia.Helpers
{
    public class CustomDateHelper
    {
        public string Now { get; set; }
        /// <summary>
        /// 今天日期 2019-01-01
        /// </summary>
        public string StartDateOfToday { get; set; }
        /// <summary>
        /// 明天日期 2019-01-01
        /// </summary>
        public string EndDateOfToday { get; set; }
        /// <summary>
        /// 昨天日期 2019-01-01
        /// </summary>
        public string StartDateOfYesterday { get; set; }
        /// <summary>
        /// 前天日期 2019-01-01
        /// </summary>
        public string StartDateOfBeforeYesterday { get; set; }
        /// <summary>
        /// 本周开始日期 2019-01-01
        /// </summary>
        public string StartDateOfthisWeek { get; set; }
        /// <summary>
        /// 上周开始日期 2019-01-01
        /// </summary>
        public string StartDateOfLastWeek { get; set; }
        /// <summary>
        /// 三周前开始日期 2019-01-01
        /// </summary>
        public string StartDateOfThirdWeeksAgo { get; set; }
        /// <summary>
        /// 四周前开始日期 2019-01-01
        /// </summary>
        public string StartDateOfFourthWeeksAgo { get; set; }
        /// <summary>
        /// 十周前开始日期 2019-01-01
        /// </summary>
        public string StartDateOfTenWeeksAgo { get; set; }
        /// <summary>
        /// 本月开始日期 2019-01-01
        /// </summary>
        public string StartDateOfthisMonth { get; set; }
        /// <summary>
        /// 上月开始日期 2019-01-01
        /// </summary>
        public string StartDateOflastMonth { get; set; }
        /// <summary>
        /// 七天前开始日期 2019-01-01
        /// </summary>
        public string StartDateOfSevenDaysAgo { get; set; }
        /// <summary>
        /// 半年前开始日期 2019-01-01
        /// </summary>
        public string StartDateOfHalfAYearAgo { get; set; }
        /// <summary>
        /// 这周几距离周一
        /// </summary>
        public int InDays { get; set; }

        public CustomDateHelper(DateTime now)
        {

            DateTime date = now;
            Now = date.ToString("yyyy-MM-dd HH:mm");
            // InDays must be set before the week lines below, which all use it.
            InDays = GetDays(date);

            //当前日期
            StartDateOfToday = date.ToString("yyyy-MM-dd");
            //明天日期
            DateTime tomorrow = date.AddDays(1);
            // Tomorrow's date, so StartDateOfToday to EndDateOfToday spans exactly one day.
            EndDateOfToday = tomorrow.ToString("yyyy-MM-dd");
            //昨天日期
            DateTime yesterday = date.AddDays(-1);
            StartDateOfYesterday = yesterday.ToString("yyyy-MM-dd");
            //前天日期
            DateTime theDayBeforeYesterday = date.AddDays(-2);
            StartDateOfBeforeYesterday = theDayBeforeYesterday.ToString("yyyy-MM-dd");
            //本周开始日期
            DateTime currentDayOfweek = date.AddDays((-InDays + 1));
            // On a Wednesday InDays is 3, so this adds -2 days and lands on Monday.
            StartDateOfthisWeek = currentDayOfweek.ToString("yyyy-MM-dd");
            //上周开始日期
            DateTime theDaysForweek = date.AddDays((-InDays - 6));
            // -InDays - 6 gives the Monday of the previous week: on a Wednesday that is -9 days.
            StartDateOfLastWeek = theDaysForweek.ToString("yyyy-MM-dd");
            //本月开始日期
            DateTime firstDayOfMonth = new DateTime(date.Year, date.Month, 1);
            StartDateOfthisMonth = firstDayOfMonth.ToString("yyyy-MM-dd");
            //上月开始日期
            DateTime currentMonthOfFirstDay = date.AddDays(-date.Day + 1);
            // Steps back to the 1st of the current month first and then one month, so AddMonths
            // never has to clamp a day such as the 31st into a shorter month.
            DateTime lastMonthOfFirstDay = currentMonthOfFirstDay.AddMonths(-1);
            StartDateOflastMonth = lastMonthOfFirstDay.ToString("yyyy-MM-dd");
            //七天 
            DateTime StartDateOfSevenDay = date.AddDays(-6);
            // -6 rather than -7, so the seven days include today.
            StartDateOfSevenDaysAgo = StartDateOfSevenDay.ToString("yyyy-MM-dd");
            //三周前开始日期
            DateTime dateOfThirdWeek = date.AddDays((-InDays - 13));
            // -InDays - 13 is this week's Monday minus 14 days. The four-week and ten-week lines
            // subtract 21 and 63 from that Monday in the same way.
            StartDateOfThirdWeeksAgo = dateOfThirdWeek.ToString("yyyy-MM-dd");
            //四周前开始日期
            DateTime dateOfFourthWeek = date.AddDays((-InDays - 20));
            StartDateOfFourthWeeksAgo = dateOfFourthWeek.ToString("yyyy-MM-dd");
            //十周前开始日期
            DateTime dateOfTenWeek = date.AddDays((-InDays - 62));
            StartDateOfTenWeeksAgo = dateOfTenWeek.ToString("yyyy-MM-dd");
            //半年前开始日期
            DateTime dateOfHalfYear = date.AddMonths(-5);
            // Five months back plus the current month gives six months: from any day in month 7
            // this yields the 1st of month 2.
            DateTime HalfAYear = new DateTime(dateOfHalfYear.Year, dateOfHalfYear.Month, 1);
            StartDateOfHalfAYearAgo = HalfAYear.ToString("yyyy-MM-dd");
        }

        private int GetDays(DateTime date)
        {
            string dayOfWeek = date.DayOfWeek.ToString();
            // The initial 1 survives only if the weekday name matches no case.
            int days = 1;
            switch (dayOfWeek)
            {
                case "Monday": days = 1; break;
                case "Tuesday": days = 2; break;
                case "Wednesday": days = 3; break;
                case "Thursday": days = 4; break;
                case "Friday": days = 5; break;
                case "Saturday": days = 6; break;
                case "Sunday": days = 7; break;
            }

            return days;
        }

    }
}
