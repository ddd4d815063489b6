/*
 * Stores one in-app purchase as a SQLite row. The row holds the buyer's keys, the product and
 * transaction identifiers, a purchase token, the price and currency, the purchase and expiry
 * dates, an integer verification status and whether the record has been saved to the server.
 */
using System;
using PelvaLia.Helpers;
using SQLite;

namespace PelvaLia.Models.System
{
    [Serializable]
    public class MobileInAppPurchaseRecordEntity
    {
        [PrimaryKey]
        public Guid MobileInAppPurchaseRecordKey { get; set; } = Guid.Empty;
        public Guid AdminUserKey { get; set; } = Guid.Empty;
        public Guid UserKey { get; set; } = Guid.Empty;        
        public string ProductID { get; set; } = string.Empty;
        public string TransactionID { get; set; } = string.Empty;
        public string PurchaseToken { get; set; } = string.Empty;
        public decimal Price { get; set; }
        public string CurrencyCode { get; set; } = string.Empty;
        public DateTime PurchaseDate { get; set; } = DateTimeHelper.DefaultDateTime;
        public DateTime ExpirationDate { get; set; } = DateTimeHelper.DefaultDateTime;
        public int VerifyPurchaseStatus { get; set; }
        /// <summary>
        /// Starts false, so a new record counts as not yet saved to the server until this flag is
        /// set.
        /// </summary>
        public bool IsSaveToServer { get; set; }
        public DateTime CreationDate { get; set; } = DateTimeHelper.DefaultDateTime;
    }
}
