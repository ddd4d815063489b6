/*
 * Describes one listing together with its renewal data: item identity, prices and listing fees
 * held as text, counts of sold items and visits, and the renewal date. The text-typed prices and
 * fees default to "0" and the currency codes to empty, so a freshly built instance shows zero
 * amounts rather than null. RenewDate starts at DateTimeHelper.DefaultDateTime.
 */
using System;
using System.ComponentModel.DataAnnotations;
using PelvaLia.Helpers;

namespace PelvaLia.Models
{
    [Serializable]
    public class GTCEbayListingEntity
    {
        #region Constructors

        public GTCEbayListingEntity()
        {
        }

        #endregion

        #region Properties

        // Ebay Listing 唯一值
        public Guid EbayListingKey { get; set; } = Guid.Empty;

        // Item ID
        public string EbayItemID { get; set; } = string.Empty;

        // 产品标题
        public string EbayItemTitle { get; set; } = string.Empty;

        // 一口价
        public string Price { get; set; } = "0";

        // 当前价
        public string CurrentPrice { get; set; } = "0";

        // 币种
        public string CCode { get; set; } = string.Empty;

        // EbaySiteID
        public int EbaySiteID { get; set; }

        // SoldQTY
        public int SoldQTY { get; set; }

        // VisitQTY
        public int VisitQTY { get; set; }

        // 服务费
        public string ListingFee { get; set; } = "0";

        // 当前服务费
        public string CurrentListingFee { get; set; } = "0";

        // 服务费币种
        public string ListingFeeCCode { get; set; } = string.Empty;

        // 续刊日期
        public DateTime RenewDate { get; set; } = DateTimeHelper.DefaultDateTime;

        #endregion
    }
}
