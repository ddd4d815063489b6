/*
 * Request shapes for the eBay message features: menu and flag counts, custom and sync searches,
 * moving, flagging, deleting and remarking messages, tag management, queue searches and eBay user
 * lists. Most search classes fill their lists, sort fields and Pager with initializers, so an
 * omitted field arrives as an empty list, a default sort or a pager of PageSize 15 and CurrentPage
 * 1 rather than null. Classes marked Required depend on data annotation validation running before
 * the values are used.
 */
using System;
using System.Collections.Generic;

namespace PelvaLia.ParamModels
{
    [Serializable]
    public class EbayMsgMenuCountGetParam
    {
        public List<Guid> EbayUserKeyList { get; set; } = new List<Guid> { };
    }

    [Serializable]
    public class EbayMsgTopMenuFlagCountSearchParam
    {
        public List<Guid> EbayUserKeys { get; set; }
        public int TimeZone { get; set; }
    }

    [Serializable]
    public class EbayMsgMessageSearchParam
    {
        public int HistoryID { get; set; }
        public int SalesOrderID { get; set; }
    }

    [Serializable]
    public class EbayMsgOtherMsgSearchParam
    {
        public Guid EbayUserKey { get; set; }
        public string EbayBuyerID { get; set; }
        public int SalesOrderID { get; set; }
    }

    public class EbayMsgGetParam
    {
        public Guid EbayMsgKey { get; set; } = Guid.Empty;
        public EbayMsgGetParam() { }
    }

    public class EbayMsgEbayFlaggedInfo
    {
        public string EbayMsgID { get; set; }
        public Guid EbayMsgKey { get; set; }
        public Guid EbayUserKey { get; set; }
    }

    /// <summary>
    /// Adds nothing, so a delete entry has the same three members as a flag entry.
    /// </summary>
    public class EbayMsgDeleteInfo : EbayMsgEbayFlaggedInfo
    {
    }

    public class EbayMsgDeleteParam
    {
        /// <summary>
        /// Required rejects a null list, but an empty list passes.
        /// </summary>
        [System.ComponentModel.DataAnnotations.Required]
        public List<EbayMsgDeleteInfo> EbayMsgDeleteInfo { get; set; }
    }

    public class EbayMsgMoveParam
    {
        /// <summary>
        /// Required here fails only when the key list is null; an empty list still passes.
        /// </summary>
        [System.ComponentModel.DataAnnotations.Required]
        public List<Guid> EbayMsgKeys { get; set; }

        [System.ComponentModel.DataAnnotations.Required]
        public Guid FolderKey { get; set; }
    }

    public class EbayMsgFlagParam
    {
        public List<Guid> EbayMsgKeys { get; set; }
        public int Flag { get; set; }
    }

    public class EbayMsgEbayFlaggedParam
    {
        [System.ComponentModel.DataAnnotations.Required]
        public List<EbayMsgEbayFlaggedInfo> EbayMsgEbayFlaggedInfo { get; set; }
        [System.ComponentModel.DataAnnotations.Required]
        public bool Flagged { get; set; }
    }

    public class EbayMsgUploadPictureParam
    {
        public Guid EbayMsgQueueKey { get; set; }
        public Guid EbayUserKey { get; set; }
    }

    public class EbayMsgRemarkParam
    {
        public Guid EbayMsgKey { get; set; }
        public string Remark { get; set; }
    }

    [Serializable]
    public class EbayMsgRelatedSearchParam
    {
        public string EbayBuyerID { get; set; }
        public string EbayItemID { get; set; }
    }

    /// <summary>
    /// Inherits EbayBuyerID and EbayItemID unchanged.
    /// </summary>
    [Serializable]
    public class EbayMsgTxnSearch : EbayMsgRelatedSearchParam { }

    [Serializable]
    public class EbayMsgTxnHistorySearchParam
    {
        public string EbayBuyerID { get; set; }
    }

    public class EbayMsgRelatedImageSearchParam
    {
        /// <summary>
        /// Required rejects empty strings by default, so the string.Empty initializers fail
        /// validation until the caller sets both IDs.
        /// </summary>
        [System.ComponentModel.DataAnnotations.Required]
        public string EbayBuyerID { get; set; } = string.Empty;
        [System.ComponentModel.DataAnnotations.Required]
        public string EbayItemID { get; set; } = string.Empty;
    }

    [Serializable]
    public class EbayMsgCustomSearchParam
    {
        public string Keyword { get; set; } = string.Empty;
        public bool IsHistory { get; set; }
        /// <summary>
        /// CatalogID and CategoryID default to -1 and the Guid keys to Guid.Empty when the caller
        /// leaves them out.
        /// </summary>
        public int CatalogID { get; set; } = -1;
        public Guid EbayMsgTagKey { get; set; } = Guid.Empty;
        public Guid EbayMsgPAFolderKey { get; set; } = Guid.Empty;
        public int Flag { get; set; }
        public bool EbayFlagged { get; set; }
        public int CategoryID { get; set; } = -1;
        public List<Guid> EbayUserKeyList { get; set; } = new List<Guid> { };
        public string SortName { get; set; } = "EbayReceiveDate";
        public string SortDirection { get; set; } = "DESC";
        public PagerEntity Pager { get; set; } = new PagerEntity();
    }

    [Serializable]
    public class EbayMsgSyncSearchParam
    {
        public List<Guid> EbayUserKeys { get; set; } = new List<Guid> { };
        /// <summary>
        /// Starts at Helpers.DateTimeHelper.DefaultDateTime, and the default sort is UpdateDate
        /// ascending, unlike the descending defaults of the custom and queue searches.
        /// </summary>
        public DateTime LastSyncTime { get; set; } = Helpers.DateTimeHelper.DefaultDateTime;
        public string SortName { get; set; } = "UpdateDate";
        public string SortDirection { get; set; } = "ASC";
        public PagerEntity Pager { get; set; } = new PagerEntity();
    }

    [Serializable]
    public class EbayUserCountSearchParam
    {
        public bool HasAllebayUser { get; set; }
        public List<Guid> EbayUserKeyList { get; set; } = new List<Guid> { };
    }

    [Serializable]
    public class EbayMsgFlagSearchParam
    {
        public List<Guid> EbayUserKeyList { get; set; } = new List<Guid> { };
        public bool IsHistory { get; set; }
        public Guid EbayMsgTagKey { get; set; } = Guid.Empty;
        /// <summary>
        /// EbayFolderID and CataLogID default to -1 and the tag key to Guid.Empty, matching the
        /// defaults of EbayMsgCustomSearchParam.
        /// </summary>
        public int EbayFolderID { get; set; } = -1;
        public int CataLogID { get; set; } = -1;
        public string Keyword { get; set; } = string.Empty;
    }

    [Serializable]
    public class EbayMsgCategoryCountSearchParam
    {
        /// <summary>
        /// Unlike the other search classes, the list and the key and int fields here have no
        /// initializers, so the list is null, the keys Guid.Empty and the ints 0 unless set.
        /// </summary>
        public List<Guid> EbayUserKeyList { get; set; }
        public string Keyword { get; set; } = string.Empty;
        public Guid EbayMsgKey { get; set; }
        public Guid EbayMsgTagKey { get; set; }
        public Guid FolderKey { get; set; }
        public int CataLogID { get; set; }
        public int SearchType { get; set; }
        public int CategoryID { get; set; }
    }

    [Serializable]
    public class EbayUserUnreadCountSearchParam
    {
        public List<Guid> EbayUserKeys { get; set; }
    }

    public class EbayMsgResentParam
    {
        public Guid EbayMsgLogKey { get; set; } = Guid.Empty;
    }

    public class EbayMsgQueueSearchParam
    {
        public List<Guid> EbayUserKeyList { get; set; } = new List<Guid> { };
        /// <summary>
        /// SourceType, SearchType and Status have no initializer and start at 0.
        /// </summary>
        public int SourceType { get; set; }
        public int SearchType { get; set; }
        public int Status { get; set; }
        public string Keyword { get; set; } = string.Empty;
        public PagerEntity Pager { get; set; } = new PagerEntity();
        public string SortName { get; set; } = "CreationDate";
        public string SortDirection { get; set; } = "DESC";
        /// <summary>
        /// Both dates default to Helpers.DateTimeHelper.DefaultDateTime, and the sort to
        /// CreationDate descending.
        /// </summary>
        public DateTime StartDate { get; set; } = Helpers.DateTimeHelper.DefaultDateTime;
        public DateTime EndDate { get; set; } = Helpers.DateTimeHelper.DefaultDateTime;
    }

    public class EbayMsgQueueDeleteParam
    {
        public Guid EbayMsgQueueKey { get; set; }
    }

    /// <summary>
    /// Holds the same single array of message keys as EbayMsgRTTagBulkDeleteParam.
    /// </summary>
    [Serializable]
    public class EbayMsgRTTagDeleteParam
    {
        public Guid[] EbayMsgKeys { get; set; }
    }

    [Serializable]
    public class EbayMsgRTTagUpdateTagParam
    {
        public Guid[] EbayMsgKeys { get; set; }
        public Guid EbayMsgTagKey { get; set; }
    }

    /// <summary>
    /// Pairs one message with several tag keys, the reverse of EbayMsgRTTagUpdateTagParam, which
    /// applies one tag to several messages.
    /// </summary>
    [Serializable]
    public class EbayMsgUpdateTagParam
    {
        public Guid EbayMsgKey { get; set; }
        public Guid[] EbayMsgTagKeys { get; set; }
    }

    [Serializable]
    public class EbayMsgRTTagBulkDeleteParam
    {
        public Guid[] EbayMsgKeys { get; set; }
    }

    [Serializable]
    public class EbayMsgTagParam
    {
        public Guid EbayMsgTagKey { get; set; }
        public Guid UpDownKey { get; set; }
    }

    [Serializable]
    public class EbayMsgTagStatSearchParam
    {
        public Guid[] EbayUserKeys { get; set; }
    }

    /// <summary>
    /// EbayMsgTagUpParam and EbayMsgTagDownParam add nothing to EbayMsgTagParam; only the type
    /// tells them apart.
    /// </summary>
    [Serializable]
    public class EbayMsgTagUpParam : EbayMsgTagParam { }

    [Serializable]
    public class EbayMsgTagDownParam : EbayMsgTagParam { }

    [Serializable]
    public class EbayMsgTagDeleteParam
    {
        public Guid EbayMsgTagKey { get; set; }
    }

    [Serializable]
    public class EbayMsgTagSearchParam
    {
        public string SortName { get; set; }
        public string SortDirection { get; set; }
        /// <summary>
        /// Pager has no initializer here, so it is null unless the caller supplies one.
        /// </summary>
        public PagerEntity Pager { get; set; }
    }

    [Serializable]
    public class EbayMsgTagUpdateParam
    {
        public Guid EbayMsgTagKey { get; set; }
        public string EbayMsgTag { get; set; }
    }

    [Serializable]
    public class EbayMsgTagAddParam
    {
        public string EbayMsgTag { get; set; }
    }

    [Serializable]
    public class EbayMsgTagCustomSearchParam
    {
        public List<Guid> EbayUserKeys { get; set; }
    }

    [Serializable]
    public class EbayMsgTagMoveParam
    {
        public Guid EbayMsgTagKey { get; set; }
        public int PriorityType { get; set; }
    }

    [Serializable]
    public class EbayUserSearchParam
    {
        /// <summary>
        /// Backing field for PAStatus, set to 1 for each new instance.
        /// </summary>
        private int paStatus = 1;
        /// <summary>
        /// Starts as an empty list; the setter stores whatever it is given, null included, so
        /// Required on the property is what rejects an explicit null.
        /// </summary>
        private List<Guid> ebayUserKeys = new List<Guid>();

        [System.ComponentModel.DataAnnotations.Required]
        public List<Guid> EbayUserKeys
        {
            get
            {
                return ebayUserKeys;

            }
            set
            {
                ebayUserKeys = value;
            }
        }
        public int PAStatus
        {
            get
            {
                return paStatus;
            }
            set
            {
                paStatus = value;
            }
        }
        /// <summary>
        /// Has no initializer, so unlike the pager in EbayMsgCustomSearchParam it is null unless
        /// sent.
        /// </summary>
        public PagerEntity Pager { get; set; }
    }
}
