/*
 * Describes one listing for marketing views: keys, item data, prices, listing type and status,
 * counter, sold quantity and days online. Its Ignore-marked properties build display text from the
 * stored values. PriceFormat chooses a layout from EbayListType, and the two icon properties build
 * image file names from the numeric site and list-type IDs.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.Text;
using PelvaLia.Helpers;
using SQLite;

namespace PelvaLia.Models
{
    [Serializable]
    public class EbayListingMarketingEntity
    {
        #region Constructors

        public EbayListingMarketingEntity()
        {
        }

        #endregion

        #region Properties

        // Ebay Listing 唯一值
        public Guid EbayListingKey { get; set; } = Guid.Empty;

        // Ebay User 唯一值
        public Guid EbayUserKey { get; set; } = Guid.Empty;

        // Picture URL
        public string PictureURL { get; set; } = string.Empty;

        // 币种
        public string CCode { get; set; } = string.Empty;

        // Item ID
        public string EbayItemID { get; set; } = string.Empty;

        // 产品标题
        public string EbayItemTitle { get; set; } = string.Empty;

        // EbaySiteID
        public int EbaySiteID { get; set; }

        // EbayListType
        public int EbayListType { get; set; }

        // EbayListingStatus
        public int EbayListingStatus { get; set; }

        // StartPrice
        public decimal StartPrice { get; set; }

        // ReservePrice
        public decimal ReservePrice { get; set; }

        // BinPrice
        public decimal BinPrice { get; set; }

        // EbayUser ShortName
        public string EbayUserShortName { get; set; }

        // Counter
        public long EbayCounter { get; set; }

        // Sold 数量
        public int SoldQTY { get; set; }

        // 刊登天数
        public int OnlineDays { get; set; }

        #endregion

        #region Properties - Format

        /// <summary>
        /// For EbayListType 1 the text gives the start, reserve and buy-it-now prices separated by
        /// " / ", each rounded to two places, and any price that is zero or negative shows as "-".
        /// For example, StartPrice 10.456, ReservePrice 0 and BinPrice 25.5 give "10.46 / - / 25.5"
        /// under a culture that uses a dot as the decimal separator.
        /// </summary>
        [Ignore]
        public string PriceFormat
        {
            get
            {
                if (EbayListType == 1)
                {
                    StringBuilder sb = new StringBuilder();

                    if (StartPrice <= 0)
                        sb.Append("-");
                    else
                        sb.Append(Math.Round(StartPrice, 2).ToString());

                    if (ReservePrice <= 0) sb.Append(" / -"); else sb.AppendFormat(" / {0}", Math.Round(ReservePrice, 2).ToString());
                    if (BinPrice <= 0) sb.Append(" / -"); else sb.AppendFormat(" / {0}", Math.Round(BinPrice, 2).ToString());

                    return sb.ToString();
                }
                else
                {
                    // Any other list type shows only the rounded start price, and here a zero or
                    // negative price is printed as a number rather than "-".
                    return Math.Round(StartPrice, 2).ToString();
                }
            }
        }

        /// <summary>
        /// The ID goes into the name as is, so EbaySiteID 3 yields "ic_country_3.jpg".
        /// </summary>
        [Ignore]
        public string EbaySiteIDIcon => "ic_country_" + EbaySiteID.ToString() + ".jpg";

        [Ignore]
        public string EbayListTypeIcon => "ic_eBayListType_" + EbayListType.ToString() + ".jpg";

        #endregion
    }
}
