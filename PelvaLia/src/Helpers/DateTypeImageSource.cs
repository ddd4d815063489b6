/*
 * Holds image file names for day, week and month, each paired with a Disable variant whose name
 * adds "disable" before the extension.
 */
namespace PelvaLia.Helpers
{
    public class DateTypeImageSource
    {
        public const string Day = "ic_report_day.png";

        public const string DayDisable = "ic_report_daydisable.png";

        public const string Week = "ic_report_week.png";

        public const string WeekDisable = "ic_report_weekdisable.png";
        
        public const string Month = "ic_report_month.png";
        
        public const string MonthDisable = "ic_report_monthdisable.png";
    }
}
