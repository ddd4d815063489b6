/*
 * Holds one named row of an aging table: counts and percentages for five time buckets (within 12,
 * 24, 48 and 72 hours, and over 72 hours). All values are kept as preformatted strings, and
 * nothing is computed here.
 */
namespace PelvaLia.Models
{
    public class MobileEbayUserAgingCountEntity
    {
        #region Constructors

        public MobileEbayUserAgingCountEntity()
        {
        }

        #endregion

        #region Properties

        public string Name { get; set; }

        public string CountWithin12H { get; set; }

        public string PercentageWithin12H { get; set; }

        public string CountWithin24H { get; set; }

        public string PercentageWithin24H { get; set; }

        public string CountWithin48H { get; set; }

        public string PercentageWithin48H { get; set; }

        public string CountWithin72H { get; set; }

        public string PercentageWithin72H { get; set; }

        public string CountOver72H { get; set; }

        public string PercentageOver72H { get; set; }
                
        #endregion
    }
}
