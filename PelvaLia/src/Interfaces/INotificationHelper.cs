/*
 * Platform hook that shows a notification from a title, texts, an id, timing values and extra
 * parameters.
 */
namespace PelvaLia.Interfaces
{
    public interface INotificationHelper
    {
        void ShowNotification(string strNotificationTitle, string strNotificationSubtitle, string strNotificationDescription, string strNotificationIdItem, string strDateOrInterval, int intervalType, string extraParameters);
    }
}
