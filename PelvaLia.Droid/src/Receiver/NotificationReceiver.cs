/*
 * Handles two JPush broadcasts. A registration saves the ID to AppPreferences, and an opened
 * notification starts MainActivity carrying the notification extras. Other actions are ignored.
 */
using Android.Content;
using CN.Jpush.Android.Api;
using PelvaLia.Helpers;

namespace PelvaLia.Droid.Receiver
{
    /// <summary>
    /// 极光推送广播接收器
    /// </summary>
    public class NotificationReceiver : BroadcastReceiver
    {
        public override void OnReceive(Context context, Intent intent)
        {
            var bundle = intent.Extras;
            if (intent.Action == JPushInterface.ActionRegistrationId)
            {
                //保存RegistrationID，登录后绑定
                AppPreferences.RegistrationID = bundle?.GetString(JPushInterface.ExtraRegistrationId);
            }
            else if (intent.Action == JPushInterface.ActionNotificationOpened)
            {
                //打开通知：附加数据交给MainActivity处理
                var activityIntent = new Intent(context, typeof(MainActivity));
                activityIntent.PutExtra(CustomExtraKey.NotificationData, bundle?.GetString(JPushInterface.ExtraExtra));
                // A receiver has no task, so NewTask is required; SingleTop reuses a MainActivity
                // already on top instead of stacking another one.
                activityIntent.AddFlags(ActivityFlags.NewTask | ActivityFlags.SingleTop);
                context.StartActivity(activityIntent);
            }
        }
    }
}
