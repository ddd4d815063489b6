/*
 * Holds a related-message row keyed by EbayMsgKey. Picture URLs are stored as JSON text columns,
 * alongside URL lists that SQLite skips but JSON serialization keeps. It also has a formatted
 * receive date and a first-thumbnail helper.
 */
using Newtonsoft.Json;
using PelvaLia.Helpers;
using System;
using System.Collections.Generic;

namespace PelvaLia.Models
{
    public class EbayMsgRelatedEntity
    {

        /// <summary>
        /// Primary key for SQLite-net, starting as Guid.Empty.
        /// </summary>
        [SQLite.PrimaryKey]
        public Guid EbayMsgKey { get; set; } = Guid.Empty;

        public string EbayMsgSubject { get; set; } = string.Empty;

        public string EbayUserInputtedText { get; set; } = string.Empty;

        public string EbayBuyerID { get; set; } = string.Empty;

        public string EbayItemID { get; set; } = string.Empty;

        public string EbayRecipientUserID { get; set; } = string.Empty;

        public string EbayItemTitle { get; set; } = string.Empty;

        public string EbaySender { get; set; } = string.Empty;

        public bool EbayFlagged { get; set; }

        public DateTime CreationDate { get; set; } = DateTimeHelper.DefaultDateTime;

        public DateTime EbayReceiveDate { get; set; } = DateTimeHelper.DefaultDateTime;

        public string Body { get; set; } = string.Empty;

        /// <summary>
        /// These text columns are what SQLite stores. BigPictureUrl and SmallPictureUrl hold only
        /// their empty initial lists after a load until assigned.
        /// </summary>
        public string SmallPictureUrlJson { get; set; } = string.Empty;

        public string BigPictureUrlJson { get; set; } = string.Empty;

        /// <summary>
        /// The "/" and ":" in this custom format follow the current culture's separators.
        /// </summary>
        [SQLite.Ignore]
        [JsonIgnore]
        public string EbayReceiveDateFormat => EbayReceiveDate.ToString("yyyy/MM/dd HH:mm");

        [SQLite.Ignore]
        public IList<string> BigPictureUrl { get; set; } = new List<string>();

        [SQLite.Ignore]
        public IList<string> SmallPictureUrl { get; set; } = new List<string>();

        [SQLite.Ignore]
        [JsonIgnore]
        public string SmallPictureUrlTest
        {
            get
            {
                // Returns the first small picture URL, or an empty string when the list has no
                // entries.
                if (SmallPictureUrl.Count > 0)
                {
                    return SmallPictureUrl[0];
                }
                return "";
            }
        }


    }
}
