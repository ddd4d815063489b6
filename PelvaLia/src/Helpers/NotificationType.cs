/*
 * Notification kinds; NORMAL is an alias that equals Message, value zero.
 */
namespace PelvaLia.Helpers
{
    public enum NotificationType
    {
        Message,
        Update,
        NORMAL = Message
    }
}
