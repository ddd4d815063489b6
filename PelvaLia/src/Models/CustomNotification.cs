/*
 * Notification payload with an id, a title, a notification type and a numeric push-message type.
 */
using PelvaLia.Helpers;
using System;

namespace PelvaLia.Models
{
    /// <summary>
    /// 极光推送通知数据
    /// </summary>
    public class CustomNotification
    {
        public Guid ID { get; set; }
        public string Title { get; set; }
        public NotificationType NotificationType { get; set; }
        public int PushMessageType { get; set; }
    }
}
