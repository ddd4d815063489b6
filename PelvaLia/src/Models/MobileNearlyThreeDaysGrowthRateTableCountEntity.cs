/*
 * Extends the three-day table row with growth figures that compare YesterdayCount with
 * BeforeYesterdayCount: a percentage text, an up or down image name, a colour and a flag. Each
 * getter parses both inherited strings again with double.TryParse, so empty or unparsable text
 * counts as 0. None of these members is a SQLite column.
 */
using Xamarin.Forms;

namespace PelvaLia.Models
{
    public class MobileNearlyThreeDaysGrowthRateTableCountEntity : MobileNearlyThreeDaysTableCountEntity
    {

        /// <summary>
        /// 昨日成长率
        /// </summary>
        [SQLite.Ignore]
        public string YesterdayCountGrowthRate
        {
            get {
                double yesterdayCount;
                // TryParse uses the current culture, so the decimal separator in the stored text
                // must match it.
                double.TryParse(YesterdayCount, out yesterdayCount);
                double beforeYesterdayCount;
                double.TryParse(BeforeYesterdayCount, out beforeYesterdayCount);
                // This avoids dividing by zero. When both counts are 0 the result is "0.00%". Any
                // nonzero yesterday count over a zero base gives "100%" without decimals.
                if (beforeYesterdayCount == 0) return yesterdayCount == 0 ? "0.00%" : "100%"; 
                // For example, 150 against 120 gives (150 − 120) / 120 × 100 = 25, shown as
                // "25.00%". A drop from 100 to 80 gives "-20.00%".
                return ((yesterdayCount - beforeYesterdayCount) / beforeYesterdayCount * 100).ToString("0.00") + "%";
            }
        }

        /// <summary>
        /// 增长率图片
        /// </summary>
        [SQLite.Ignore]
        public string YesterdayCountGrowthRateImage
        {
            get
            {
                double yesterdayCount;
                double.TryParse(YesterdayCount, out yesterdayCount);
                double beforeYesterdayCount;
                double.TryParse(BeforeYesterdayCount, out beforeYesterdayCount);
                // Only a strict rise shows the up image; equal counts show the down image.
                if (yesterdayCount > beforeYesterdayCount)
                    return "ic_global_up.png";
                return "ic_global_down.png";
            }
        }

        /// <summary>
        /// 增长率颜色
        /// </summary>
        [SQLite.Ignore]
        public Color YesterdayCountGrowthRateColor
        {
            get
            {
                double yesterdayCount;
                double.TryParse(YesterdayCount, out yesterdayCount);
                double beforeYesterdayCount;
                double.TryParse(BeforeYesterdayCount, out beforeYesterdayCount);
                // A rise uses the PrimaryColor application resource cast to Color, while flat or
                // falling counts use Green.
                if (yesterdayCount > beforeYesterdayCount)
                    return (Color)Application.Current.Resources["PrimaryColor"];
                return Color.Green;
            }
        }

        /// <summary>
        /// 增长率是否同增
        /// </summary>
        [SQLite.Ignore]
        public bool YesterdayCountGrowthRateIsUp
        {
            get
            {
                double yesterdayCount;
                double.TryParse(YesterdayCount, out yesterdayCount);
                double beforeYesterdayCount;
                double.TryParse(BeforeYesterdayCount, out beforeYesterdayCount);
                // This uses the same strict comparison as the image and colour getters, so all
                // three agree.
                return yesterdayCount > beforeYesterdayCount;
            }
        }

    }
}
