/*
 * Provides one lazily created logger that forwards messages to a Prism ILogger, chosen by
 * LoggerConfig.loggerType when the instance is first built. Each log method passes its message on
 * only when the static level is at or below that method's level. Error also reports every message
 * to App Center Crashes, with the user ID and device details attached.
 */
using Prism.Logging;
using Prism.Logging.Syslog;

namespace PelvaLia.Helpers
{
    public sealed class LoggerHelper
    {
        /// <summary>
        /// 默认日志级别
        /// </summary>
        private static Level level = Level.DEBUG;
        private static LoggerHelper current;
        private static readonly object lockObj = new object();

        public static LoggerHelper Current
        {
            get
            {
                // Double-checked locking: the second null test inside the lock stops a thread that
                // waited on the lock from building another instance.
                if (current == null)
                {
                    lock (lockObj)
                    {
                        if (current == null)
                        {
                            current = new LoggerHelper();
                        }
                    }
                }
                return current;
            }
        }

        private ILogger iLogger;

        private LoggerHelper()
        {
            // A logger type not listed here throws ArgumentException from the constructor, so the
            // first read of Current fails.
            switch (LoggerConfig.loggerType)
            {
                case LoggerType.AppCenter:
                    Microsoft.AppCenter.AppCenter.Start("android=YOUR_ANDROID_APP_SECRET;ios=YOUR_IOS_APP_SECRET;",
                                       typeof(Microsoft.AppCenter.Analytics.Analytics), typeof(Microsoft.AppCenter.Crashes.Crashes));

                    iLogger = new Prism.Logging.AppCenter.AppCenterLogger();
                    break;

                case LoggerType.AppInsights:
                    break;

                case LoggerType.Graylog:
                    break;

                case LoggerType.LogglyHttp:
                    break;

                case LoggerType.LogglySyslog:
                    break;

                case LoggerType.Syslog:
                    // The tag joins a fixed prefix, the stored user ID, the device name and its OS
                    // version with dashes, e.g. PA-u1-dev-14 for user u1 on device dev running 14.
                    var syslogOptions = new SyslogOptions
                    {
                        HostNameOrIp = "",
                        Port = 514,
                        AppNameOrTag = "PA-" + UserInfoPreferences.UserID + "-" + Xamarin.Essentials.DeviceInfo.Name + "-" + Xamarin.Essentials.DeviceInfo.VersionString,
                    };
                    iLogger = new SyslogLogger(syslogOptions);

                    break;

                default:
                    throw new System.ArgumentException("请正确配置LoggerConfig的LoggerType节点（AppCenter，AppInsights，Graylog，LogglyHttp，LogglySyslog，Syslog）");
            }
        }

        public void Debug(string message)
        {
            // This class never changes the level field, so whether each method logs depends only
            // on how its Level compares with DEBUG.
            if (level <= Level.DEBUG)
            {
                iLogger.Debug(message);
            }
        }

        public void Info(string message)
        {
            if (level <= Level.INFO)
            {
                iLogger.Info(message);
            }
        }

        public void Warn(string message)
        {
            if (level <= Level.WARN)
            {
                iLogger.Warn(message);
            }
        }

        public void Error(string exceptionMsg)
        {
            if (level <= Level.ERROR)
            {
                iLogger.Log(exceptionMsg, Category.Exception, Priority.High);
            }

            // Runs regardless of the level check. It wraps the text in a new Exception so Crashes
            // records it as a handled error, e.g. PA--u1--dev--14--exceptionMsg:timeout.
            Microsoft.AppCenter.Crashes.Crashes.TrackError(new System.Exception("PA--" + UserInfoPreferences.UserID + "--" + Xamarin.Essentials.DeviceInfo.Name + "--" + Xamarin.Essentials.DeviceInfo.VersionString + "--exceptionMsg:" + exceptionMsg));

        }

        public void TrackEvent(string message)
        {
            if (level <= Level.TrackEvent)
            {
                iLogger.TrackEvent(message);
            }
        }
    }
}
