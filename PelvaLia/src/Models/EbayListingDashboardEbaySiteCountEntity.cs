/*
 * Carries one site's row in a listing dashboard: the site name and ID plus integer counts of
 * online, auction, fixed-price and variation listings. Each count has an Ignore-marked display
 * property that turns 0 into "-" and otherwise prints the number, so the grid never shows a bare
 * zero.
 */
using SQLite;

namespace PelvaLia.Models
{
    // Ebay Listing 收费 Item 数统计
    public class EbayListingDashboardEbaySiteCountEntity
    {
        #region Constructors

        public EbayListingDashboardEbaySiteCountEntity()
        {
        }

        #endregion

        #region Properties

        public string EbaySite { get; set; }

        public int EbaySiteID { get; set; }

        public int Online { get; set; }

        public int Auction { get; set; }

        public int FixedPrice { get; set; }

        public int Variation { get; set; }

        [Ignore]
        public string OnlineFormat
        {
            get
            {
                // Only exactly zero becomes "-", so a count of -2 prints as "-2" and 5 prints as
                // "5".
                if (Online == 0)
                    return "-";

                return Online.ToString();
            }
        }

        [Ignore]
        public string AuctionFormat
        {
            get
            {
                if (Auction == 0)
                    return "-";

                return Auction.ToString();
            }
        }

        [Ignore]
        public string FixedPriceFormat
        {
            get
            {
                if (FixedPrice == 0)
                    return "-";

                return FixedPrice.ToString();
            }
        }

        [Ignore]
        public string VariationFormat
        {
            get
            {
                if (Variation == 0)
                    return "-";

                return Variation.ToString();
            }
        }

        #endregion
    }
}
