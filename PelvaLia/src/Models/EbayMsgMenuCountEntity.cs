namespace PelvaLia.Models
{
    public class EbayMsgMenuCountEntity
    {

        /// <summary>
        /// Inbox
        /// </summary>
        public int Inbox { get; set; }

        /// <summary>
        /// Unread
        /// </summary>
        public int Unread { get; set; }

        /// <summary>
        /// Ebay side
        /// </summary>
        public int FromEbay { get; set; }

        /// <summary>
        /// Buyer side
        /// </summary>
        public int FromBuyer { get; set; }

        /// <summary>
        /// Before sale
        /// </summary>
        public int BeforeSale { get; set; }

        /// <summary>
        /// After sale
        /// </summary>
        public int AfterSale { get; set; }

        /// <summary>
        /// General
        /// </summary>
        public int General { get; set; }

        /// <summary>
        /// Payment
        /// </summary>
        public int Payment { get; set; }

        /// <summary>
        /// Shipping
        /// </summary>
        public int Shipping { get; set; }

        /// <summary>
        /// Multiple item shipping
        /// </summary>
        public int MultipleItemShipping { get; set; }

        /// <summary>
        /// Unread from ebay side
        /// </summary>
        public int UnreadFromEbay { get; set; }

        /// <summary>
        /// Unread from buyer side
        /// </summary>
        public int UnreadFromBuyer { get; set; }

        /// <summary>
        /// Unread before sale
        /// </summary>
        public int UnreadBeforeSale { get; set; }

        /// <summary>
        /// Unread after sale
        /// </summary>
        public int UnreadAfterSale { get; set; }

        /// <summary>
        /// Unread general
        /// </summary>
        public int UnreadGeneral { get; set; }

        /// <summary>
        /// Unread payment
        /// </summary>
        public int UnreadPayment { get; set; }

        /// <summary>
        /// Unread shipping
        /// </summary>
        public int UnreadShipping { get; set; }

        /// <summary>
        /// Unread multiple item shipping
        /// </summary>
        public int UnreadMultipleItemShipping { get; set; }

        /// <summary>
        /// High priority
        /// </summary>
        public int HighPriority { get; set; }

        /// <summary>
        /// Other
        /// </summary>
        public int Other { get; set; }

        /// <summary>
        /// Unread high priority
        /// </summary>
        public int UnreadHighPriority { get; set; }

        /// <summary>
        /// Unread other
        /// </summary>
        public int UnreadOther { get; set; }

        /// <summary>
        /// Archive
        /// </summary>
        public int Archive { get; set; }

        /// <summary>
        /// Unread archive
        /// </summary>
        public int UnreadArchive { get; set; }

        /// <summary>
        /// Sent
        /// </summary>
        public int Sent { get; set; }

        /// <summary>
        /// Deleted
        /// </summary>
        public int Trash { get; set; }

        /// <summary>
        /// Queue
        /// </summary>
        public int Queue { get; set; }

    }
}
