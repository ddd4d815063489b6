using Newtonsoft.Json;
using System;

namespace PelvaLia.Models
{
    /// <summary>
    /// 发送队列（SourceType=1）/ 发送记录（SourceType=2）
    /// </summary>
    [Serializable]
    public class EbayMsgQueueEntity
    {
        /// <summary>
        /// 本地主键：EbayMsgQueueKey + EbayMsgLogKey
        /// </summary>
        [SQLite.PrimaryKey]
        public string Key { get; set; }

        public int SourceType { get; set; }

        public Guid EbayMsgQueueKey { get; set; } = Guid.Empty;

        public Guid EbayMsgLogKey { get; set; } = Guid.Empty;

        public Guid EbayUserKey { get; set; } = Guid.Empty;

        public string Subject { get; set; } = string.Empty;

        public string Body { get; set; } = string.Empty;

        public string EbayBuyerID { get; set; } = string.Empty;

        public string EbaySender { get; set; } = string.Empty;

        public string EbayRecipientUserID { get; set; } = string.Empty;

        public DateTime CreationDate { get; set; }

        public DateTime ScheduleTime { get; set; }

        public bool IsSuccess { get; set; }

        public string ErrorMsg { get; set; } = string.Empty;

        [SQLite.Ignore]
        [JsonIgnore]
        public bool HasErrorMsg => !string.IsNullOrEmpty(ErrorMsg);

        [SQLite.Ignore]
        [JsonIgnore]
        public string ScheduleDayFormat => ScheduleTime.ToString("yyyy/MM/dd");

        [SQLite.Ignore]
        [JsonIgnore]
        public string ScheduleTimeFormat => ScheduleTime.ToString("yyyy/MM/dd HH:mm");

        [SQLite.Ignore]
        [JsonIgnore]
        public string CreationDateFormat => CreationDate.ToString("yyyy/MM/dd HH:mm");
    }

    /// <summary>
    /// 发送队列 / 发送记录数量
    /// </summary>
    public class EbayMsgQueueCountEntity
    {
        public int Queue { get; set; }

        public int Log { get; set; }
    }

    /// <summary>
    /// 各eBay账号未读数量
    /// </summary>
    [Serializable]
    public class EbayMsgEbayUserUnreadCountEntity : EbayMsgEbayUserCountEntity
    {
    }

    /// <summary>
    /// 消息图片
    /// </summary>
    [Serializable]
    public class EbayMsgPictureEntity
    {
    }
}
