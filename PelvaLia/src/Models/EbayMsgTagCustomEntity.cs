using System;

namespace PelvaLia.Models
{
    /// <summary>
    /// 消息标签
    /// </summary>
    [Serializable]
    public class EbayMsgTagCustomEntity
    {
        [SQLite.PrimaryKey]
        public Guid EbayMsgTagKey { get; set; } = Guid.Empty;

        public string EbayMsgTag { get; set; }

        public int TotalCount { get; set; }
    }

    /// <summary>
    /// 消息与标签的关系
    /// </summary>
    [Serializable]
    public class EbayMsgRTTagCustomEntity
    {
        [SQLite.PrimaryKey]
        public Guid EbayMsgRTTagKey { get; set; } = Guid.Empty;

        public Guid EbayMsgKey { get; set; } = Guid.Empty;

        public Guid EbayMsgTagKey { get; set; } = Guid.Empty;

        public string EbayMsgTag { get; set; }
    }
}
