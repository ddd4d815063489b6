/*
 * Stores one message body as its own SQLite row keyed by EbayMsgKey, with AdminUserKey marked
 * Required for DataAnnotations validation and CreationDate starting at
 * DateTimeHelper.DefaultDateTime.
 */
using PelvaLia.Helpers;
using System;
using System.ComponentModel.DataAnnotations;

namespace PelvaLia.Models
{
    [Serializable]
    public class EbayMsgBodyEntity
    {

        [SQLite.PrimaryKey]
        public Guid EbayMsgKey { get; set; } = Guid.Empty;

        [Required]
        public Guid AdminUserKey { get; set; } = Guid.Empty;

        public string Body { get; set; } = string.Empty;

        public DateTime CreationDate { get; set; } = DateTimeHelper.DefaultDateTime;

    }
}
