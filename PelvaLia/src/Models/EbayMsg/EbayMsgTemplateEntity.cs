/*
 * Stores one message template as a SQLite row keyed by EbayMsgTemplateKey. It has the same text
 * fields as the custom template entity but no Total.
 */
using PelvaLia.Helpers;
using SQLite;
using System;

namespace PelvaLia.Models.EbayMsg
{
    /// <summary>
    /// eBay Case 消息模板
    /// </summary>
    public class EbayMsgTemplateEntity
    {
        /// <summary>
        /// Defaults to Guid.Empty, so each row needs its own key before insert; otherwise two new
        /// rows would share one primary key.
        /// </summary>
        [PrimaryKey]
        public Guid EbayMsgTemplateKey { get; set; } = Guid.Empty;

        public Guid AdminUserKey { get; set; } = Guid.Empty;

        public string MsgTemplateID { get; set; } = string.Empty;

        public int MsgTemplateType { get; set; }

        public string Subject { get; set; } = string.Empty;

        public string EbayMsgBody { get; set; } = string.Empty;

        public string EmailBody { get; set; } = string.Empty;

        public string Remark { get; set; } = string.Empty;
    }
}
