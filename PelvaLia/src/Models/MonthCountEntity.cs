/*
 * Monthly count row. MonthNameFormat joins Year and the unpadded Month with a hyphen, so Month 3
 * ends in "-3".
 */
namespace PelvaLia.Models
{
    public class MonthCountEntity
    {
        public int Month { get; set; }

        public string MonthName { get; set; }

        public string Year { get; set; }

        public int Count { get; set; }

        public string MonthNameFormat => Year + "-" + Month;
    }
}
