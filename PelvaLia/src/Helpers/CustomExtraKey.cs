/*
 * Holds a single constant key for notification data, used as written.
 */
namespace PelvaLia.Helpers
{
    public class CustomExtraKey
    {
        public const string NotificationData = "COM.EXCELLENT.ECOMKEEPER.NOTIFICATIONDATA";
    }
}
