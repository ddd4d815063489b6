// Stand-in for the JPush Android binding (CN.Jpush.Android.Api.JPushInterface): registration and aliases kept by the phone.
using System;
using System.IO;
using Android.Content;
using Android.Stubs;

namespace CN.Jpush.Android.Api
{
    public partial class JPushInterface : Java.Lang.Object
    {
        public const string ActionRegistrationId = "cn.jpush.android.intent.REGISTRATION";
        public const string ActionMessageReceived = "cn.jpush.android.intent.MESSAGE_RECEIVED";
        public const string ActionNotificationReceived = "cn.jpush.android.intent.NOTIFICATION_RECEIVED";
        public const string ActionNotificationOpened = "cn.jpush.android.intent.NOTIFICATION_OPENED";
        public const string ActionConnectionChange = "cn.jpush.android.intent.CONNECTION";
        public const string ExtraRegistrationId = "cn.jpush.android.REGISTRATION_ID";
        public const string ExtraTitle = "cn.jpush.android.TITLE";
        public const string ExtraMessage = "cn.jpush.android.MESSAGE";
        public const string ExtraExtra = "cn.jpush.android.EXTRA";
        public const string ExtraNotificationTitle = "cn.jpush.android.NOTIFICATION_CONTENT_TITLE";
        public const string ExtraAlert = "cn.jpush.android.ALERT";

        public static bool DebugMode { get; private set; }
        public static void SetDebugMode(bool debug) => DebugMode = debug;

        /// <summary>Registers with the push service: the id is kept in the data folder and broadcast as REGISTRATION.</summary>
        public static void Init(Context context)
        {
            var phone = Phone.Current;
            var file = Path.Combine(phone.FilesDir, "jpush-registration-id");
            if (phone.PushRegistrationId == null)
                phone.PushRegistrationId = File.Exists(file) ? File.ReadAllText(file).Trim() : Guid.NewGuid().ToString("N").Substring(0, 18);
            File.WriteAllText(file, phone.PushRegistrationId);
            if (!phone.NetworkOn) return;
            var intent = new Intent(ActionRegistrationId).PutExtra(ExtraRegistrationId, phone.PushRegistrationId);
            phone.Main.Post(() => phone.Broadcast(intent));
        }

        public static string GetRegistrationID(Context context) => Phone.Current.PushRegistrationId ?? "";

        public static void SetAlias(Context context, int sequence, string alias)
        {
            // The alias is stored at once with no result callback, whereas JPush reports alias
            // operations later through its message receiver.
            lock (Phone.Current.PushAliases) Phone.Current.PushAliases[sequence] = alias;
            Phone.Current.Report("push", $"alias {sequence} = {alias}");
        }

        public static void DeleteAlias(Context context, int sequence)
        {
            lock (Phone.Current.PushAliases) Phone.Current.PushAliases.Remove(sequence);
            Phone.Current.Report("push", $"alias {sequence} deleted");
        }
    }
}
