// Stand-in for Microsoft.AppCenter, Microsoft.AppCenter.Analytics and Microsoft.AppCenter.Crashes: everything is written to the debug log, nothing is sent.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Microsoft.AppCenter
{
    public enum LogLevel { Verbose = 2, Debug = 3, Info = 4, Warn = 5, Error = 6, Assert = 7, None = 99 }

    public static class AppCenter
    {
        public static LogLevel LogLevel { get; set; } = LogLevel.Assert;
        public static bool Configured { get; private set; }

        /// <summary>
        /// appSecret is ignored and no service starts; the App Center SDK would start them and send
        /// data.
        /// </summary>
        public static void Start(string appSecret, params Type[] services)
        {
            Configured = true;
            AppCenterLog.Info("AppCenter", "Started services: " + string.Join(", ", services.Select(s => s.Name)));
        }
    }

    public static class AppCenterLog
    {
        public static void Info(string tag, string message) => Write(LogLevel.Info, tag, message);
        public static void Warn(string tag, string message) => Write(LogLevel.Warn, tag, message);
        public static void Error(string tag, string message) => Write(LogLevel.Error, tag, message);

        // Analytics events and crash reports are what the service would send: they are always written.
        internal static void Write(LogLevel level, string tag, string message, bool always = false)
        {
            if (always || level >= AppCenter.LogLevel) System.Diagnostics.Debug.WriteLine($"[{level}] {tag}: {message}");
        }

        internal static string Format(IDictionary<string, string> properties) =>
            properties == null ? "" : " {" + string.Join(", ", properties.Select(p => p.Key + "=" + p.Value)) + "}";
    }
}

namespace Microsoft.AppCenter.Analytics
{
    public static class Analytics
    {
        /// <summary>
        /// Only logged; the SDK sends the event.
        /// </summary>
        public static void TrackEvent(string name, IDictionary<string, string> properties = null) =>
            AppCenterLog.Write(LogLevel.Info, "AppCenterAnalytics", "Event " + name + AppCenterLog.Format(properties), true);
    }
}

namespace Microsoft.AppCenter.Crashes
{
    public static class Crashes
    {
        /// <summary>
        /// Only logged; the SDK reports a handled error.
        /// </summary>
        public static void TrackError(Exception exception, IDictionary<string, string> properties = null) =>
            AppCenterLog.Write(LogLevel.Error, "AppCenterCrashes", "Error " + exception + AppCenterLog.Format(properties), true);
    }
}
