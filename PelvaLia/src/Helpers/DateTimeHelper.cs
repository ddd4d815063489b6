using System;

namespace PelvaLia.Helpers
{
    /// <summary>
    /// DefaultDateFormat plus HourFormat gives "yyyy/MM/dd HH:mm", equal to
    /// ConstanceHelper.DefaultTimeFormat. In eBayNewAPITimeFormate, T and Z are copied literally,
    /// so the value must already be UTC.
    /// </summary>
    public static class DateTimeHelper
    {
        /// <summary>
        /// 默认时间
        /// </summary>
        public static DateTime DefaultDateTime = Convert.ToDateTime("1900-1-1");

        /// <summary>
        /// 时间格式
        /// </summary>
        public static readonly string HourFormat = " HH:mm";

        /// <summary>
        /// 时间格式
        /// </summary>
        public static readonly string eBayNewAPITimeFormate = "yyyy-MM-ddTHH:mm:ssZ";

        /// <summary>
        /// 月/日
        /// </summary>
        public static readonly string MMddFormat = "MM/dd";
    }
}
