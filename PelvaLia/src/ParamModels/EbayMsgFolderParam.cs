/*
 * Request shapes for managing message folders: fetching, deleting, searching per user, counting
 * for menus, reordering, adding and renaming. Each class only carries values for the receiving
 * call and holds no logic. Some properties have defaults (Guid.Empty, an empty string or an empty
 * list), so a request built without setting them sends those values instead of null. Properties
 * without a default stay null or zero.
 */
using System;
using System.Collections.Generic;

namespace PelvaLia.ParamModels
{
    [Serializable]
    public class EbayMsgFolderGetParam
    {
        public Guid EbayMsgFolderKey { get; set; }
    }
    [Serializable]
    public class EbayMsgFolderDeleteParam
    {
        public Guid EbayMsgFolderKey { get; set; }
        /// <summary>
        /// A delete names the folder three ways at once: by its key, by its numeric EbayFolderID
        /// and by the owning user's key.
        /// </summary>
        public long EbayFolderID { get; set; }
        public Guid EbayUserKey { get; set; }
    }
    [Serializable]
    public class EbayMsgFolderCustomSearchParam
    {
        /// <summary>
        /// 是ebayuserkey的guid.空表示搜索全部用户
        /// </summary>
        public Guid EbayUserKey { get; set; }
    }

    [Serializable]
    public class EbayMsgFolderMenuCountSearchParam
    {
        /// <summary>
        /// 是ebayuserkey的guid集合,为空表示搜索全部用户
        /// </summary>
        public List<Guid> EbayUserKeys { get; set; } = new List<Guid>();
    }
    /// <summary>
    /// Shared body for moving a folder one step. It holds the moved folder's key and the key of the
    /// neighbour it swaps places with, and both default to Guid.Empty.
    /// </summary>
    [Serializable]
    public class EbayMsgFolderParam
    {
        /// <summary>
        /// 被移动folder的key
        /// </summary>
        public Guid EbayMsgFolderKey { get; set; } = Guid.Empty;
        /// <summary>
        /// 被交换的folder key
        /// </summary>
        public Guid UpDownKey { get; set; } = Guid.Empty;
    }
    /// <summary>
    /// Up and Down add nothing to the base, so the direction of the move is told only by which of
    /// the two types is sent.
    /// </summary>
    [Serializable]
    public class EbayMsgFolderUpParam : EbayMsgFolderParam
    {
    }
    [Serializable]
    public class EbayMsgFolderDownParam : EbayMsgFolderParam
    {
    }
    [Serializable]
    public class EbayMsgFolderAddParam
    {
        /// <summary>
        /// EbayMsgAccount表的主键
        /// </summary>
        public Guid EbayUserKey { get; set; } = Guid.Empty;

        /// <summary>
        /// 文件夹名称
        /// </summary>
        public string EbayFolderName { get; set; } = string.Empty;
    }

    /// <summary>
    /// A rename carries both the folder's key and its numeric EbayFolderID. EbayFolderName defaults
    /// to an empty string rather than null.
    /// </summary>
    [Serializable]
    public class EbayMsgFolderUpdateParam
    {
        public Guid EbayMsgFolderKey { get; set; }
        /// <summary>
        /// 默认是original user key
        /// </summary>
        public Guid EbayUserKey { get; set; } = Guid.Empty;
        public long EbayFolderID { get; set; }
        /// <summary>
        /// 文件夹名称
        /// </summary>
        public string EbayFolderName { get; set; } = string.Empty;
    }
}
