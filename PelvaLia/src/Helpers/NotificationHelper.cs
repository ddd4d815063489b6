/*
 * Resolves the platform INotificationHelper from DependencyService on first use and caches it; a
 * null result is tried again on the next access.
 */
using PelvaLia.Interfaces;
using Xamarin.Forms;

namespace PelvaLia.Helpers
{
    public class NotificationHelper
    {
        private static INotificationHelper notificationHelper;

        public static INotificationHelper Current
        {
            get
            {
                return notificationHelper ?? (notificationHelper = DependencyService.Get<INotificationHelper>());
            }
        }
    }
}
