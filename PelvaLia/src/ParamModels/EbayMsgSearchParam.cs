/*
 * Filter, sort and paging criteria for a message search. The integer filters CategoryID, Tag3 and
 * IsRead default to -1, the text filters to empty strings, the tag key to Guid.Empty and the four
 * nullable dates to DateTimeHelper.DefaultDateTime. Sorting defaults to CreationDate descending.
 * Pager has no default and stays null unless it is set.
 */
using System;
using PelvaLia.Helpers;

namespace PelvaLia.ParamModels
{
    public class EbayMsgSearchParam
    {
        public int CategoryID { get; set; } = -1;
        public string SenderID { get; set; } = string.Empty;
        public string RecipientID { get; set; } = string.Empty;
        public string DisplaySubject { get; set; } = string.Empty;
        public string EbayItemID { get; set; } = string.Empty;
        public string SKU { get; set; } = string.Empty;
        public int Tag3 { get; set; } = -1;
        public int IsRead { get; set; } = -1;
        public bool EbayMsgHistory { get; set; }
        /// <summary>
        /// These dates are nullable but start at DateTimeHelper.DefaultDateTime, so they are null
        /// only if a caller or deserializer sets them to null.
        /// </summary>
        public DateTime? StartDate { get; set; } = DateTimeHelper.DefaultDateTime;
        public DateTime? EndDate { get; set; } = DateTimeHelper.DefaultDateTime;
        public DateTime? BeginTime { get; set; } = DateTimeHelper.DefaultDateTime;
        public DateTime? EndTime { get; set; } = DateTimeHelper.DefaultDateTime;
        public string EbayFolderID { get; set; } = string.Empty;
        public Guid EbayMsgTagKey { get; set; } = Guid.Empty;
        public string SortName { get; set; } = "CreationDate";
        public string SortDirection { get; set; } = "DESC";
        public PagerEntity Pager { get; set; }
    }
}
