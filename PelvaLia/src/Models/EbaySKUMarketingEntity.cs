/*
 * Holds marketing totals for one SKU: how many listings carry it, a counter total and the sold
 * quantity, with SKU defaulting to an empty string.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace PelvaLia.Models
{
    [Serializable]
    public class EbaySKUMarketingEntity
    {
        #region Constructors

        public EbaySKUMarketingEntity()
        {
        }

        #endregion

        #region Properties

        // SKU
        public string SKU { get; set; } = string.Empty;

        // 上架的数量
        public int ListingQTY { get; set; }

        // Ebay User 总数
        public long EbayCounter { get; set; }

        // Ebay User 总Sold数
        public int SoldQTY { get; set; }

        #endregion
    }
}
