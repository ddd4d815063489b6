using System;

namespace PelvaLia.Models
{
    /// <summary>
    /// 系统消息（推送消息）；整个对象注入MessageDetail.html
    /// </summary>
    [Serializable]
    public class MobileBaseMessageEntity
    {
        [SQLite.PrimaryKey]
        public Guid MessageKey { get; set; } = Guid.Empty;

        public string Title { get; set; }

        public string Content { get; set; }

        /// <summary>
        /// 0-Group，1-Single
        /// </summary>
        public int PushType { get; set; }

        public bool IsRead { get; set; }

        public DateTime CreationDate { get; set; }

        public string ShortTitle => Title != null && Title.Length > 12 ? Title.Substring(0, 12) + "..." : Title;
    }

    /// <summary>
    /// 消息已读 / 隐藏记录
    /// </summary>
    public class MobileReadMessageEntity
    {
        public Guid AdminUserKey { get; set; }

        public Guid UserKey { get; set; }

        public Guid MessageKey { get; set; }

        public bool IsRead { get; set; }

        public bool IsDisplay { get; set; }
    }
}
