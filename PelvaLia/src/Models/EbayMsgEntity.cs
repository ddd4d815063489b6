/*
 * Holds a full message record with every eBay field, the body inline, and AdminUserKey marked
 * Required. It carries no SQLite attributes and no computed members, so it is a plain data holder.
 * Strings start empty and dates start at DateTimeHelper.DefaultDateTime, so a new instance has no
 * null or zero-date fields.
 */
using PelvaLia.Helpers;
using System;
using System.ComponentModel.DataAnnotations;

namespace PelvaLia.Models
{
    [Serializable]
    public class EbayMsgEntity
    {
        /// <summary>
        /// Unlike the SQLite-mapped message rows, this key has no PrimaryKey attribute.
        /// </summary>
        public Guid EbayMsgKey { get; set; } = Guid.Empty;

        /// <summary>
        /// Required is checked only when DataAnnotations validation runs; nothing in this class
        /// enforces it.
        /// </summary>
        [Required]
        public Guid AdminUserKey { get; set; } = Guid.Empty;

        public Guid EbayUserKey { get; set; } = Guid.Empty;

        public string EbayTxnID { get; set; } = string.Empty;

        public string EbayMsgSubject { get; set; } = string.Empty;

        public string EbayBuyerID { get; set; } = string.Empty;

        public string EbayItemID { get; set; } = string.Empty;

        public string EbayMsgID { get; set; } = string.Empty;

        public string EbayRecipientUserID { get; set; } = string.Empty;

        /// <summary>
        /// EbayFolderID is a long number, unlike the Guid folder key on EbayMsgCustomEntity.
        /// </summary>
        public long EbayFolderID { get; set; }

        public string EbaySender { get; set; } = string.Empty;

        public DateTime EbayStartTime { get; set; } = DateTimeHelper.DefaultDateTime;

        public DateTime EbayEndTime { get; set; } = DateTimeHelper.DefaultDateTime;

        public DateTime EbayReceiveDate { get; set; } = DateTimeHelper.DefaultDateTime;

        public DateTime EbayExpirationDate { get; set; } = DateTimeHelper.DefaultDateTime;

        public DateTime EbayUserResponseDate { get; set; } = DateTimeHelper.DefaultDateTime;

        public string EbayItemTitle { get; set; } = string.Empty;

        public int EbaySiteID { get; set; }

        public string EbayExternalMsgID { get; set; } = string.Empty;

        public bool EbayMsgRead { get; set; }

        public bool EbayMsgReplied { get; set; }

        public int EbayMsgType { get; set; }

        public int EbayQuestionType { get; set; }

        public bool EbayHighPriority { get; set; }

        public bool EbayFlagged { get; set; }

        public bool BeforeSale { get; set; }

        public int MsgSource { get; set; }

        public int Flag { get; set; }

        public string SKU { get; set; } = string.Empty;

        public string DisplaySubject { get; set; } = string.Empty;

        /// <summary>
        /// Left at DefaultDateTime, this is the same sentinel that NotReadOnly in
        /// EbayMsgCustomEntity tests for.
        /// </summary>
        public DateTime DeletionDate { get; set; } = DateTimeHelper.DefaultDateTime;

        public DateTime CreationDate { get; set; } = DateTimeHelper.DefaultDateTime;

        public DateTime UpdateDate { get; set; } = DateTimeHelper.DefaultDateTime;

        /// <summary>
        /// Body is an ordinary property here, whereas EbayMsgCustomEntity keeps Body out of its
        /// table.
        /// </summary>
        public string Body { get; set; } = string.Empty;

    }
}
