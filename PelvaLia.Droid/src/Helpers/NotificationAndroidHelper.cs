/*
 * Implements INotificationHelper for Android with an empty ShowNotification, so calls from shared
 * code return without displaying anything.
 */
namespace PelvaLia.Droid.Helpers
{
    using PelvaLia.Helpers;
    using PelvaLia.Interfaces;
    public class NotificationAndroidHelper : INotificationHelper
    {
        public void ShowNotification(string strNotificationTitle, string strNotificationSubtitle, string strNotificationDescription, string strNotificationIdItem, string strDateOrInterval, int intervalType, string extraParameters)
        {
        }
    }
}
