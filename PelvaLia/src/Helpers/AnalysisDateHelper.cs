/*
 * Computes, once on first use of the class, a set of midnight dates relative to the current local
 * time; the static fields then keep those values for the rest of the process, even past midnight.
 */
using System;

namespace PelvaLia.Helpers
{
    public static class AnalysisDateHelper
    {
        public static DateTime TodayDate;

        public static DateTime YesterdayDate;

        public static DateTime BeforeYesterdayDate;

        public static DateTime SameDayLastWeekDate;

        public static DateTime TenWeeksAgoDate;

        static AnalysisDateHelper()
        {
            TodayDate = DateTime.Now.Date;
            YesterdayDate = DateTime.Now.AddDays(-1).Date;
            BeforeYesterdayDate = DateTime.Now.AddDays(-2).Date;
            SameDayLastWeekDate = DateTime.Now.AddDays(-7).Date;
            // GetDays counts Monday as 1 up to Sunday as 7, so this lands on the Monday nine weeks
            // before the current week's Monday; on a Wednesday it goes back 3 + 62 = 65 days.
            TenWeeksAgoDate = DateTime.Now.AddDays(-GetDays() - 62).Date;
        }

        private static int GetDays()
        {
            var CurrentDays = DateTime.Now.DayOfWeek.ToString();
            int Days = 1;
            switch (CurrentDays)
            {
                case "Monday":
                    Days = 1;
                    break;
                case "Tuesday":
                    Days = 2;
                    break;
                case "Wednesday":
                    Days = 3;
                    break;
                case "Thursday":
                    Days = 4;
                    break;
                case "Friday":
                    Days = 5;
                    break;
                case "Saturday":
                    Days = 6;
                    break;
                case "Sunday":
                    Days = 7;
                    break;

            }
            return Days;
        }
    }
}
