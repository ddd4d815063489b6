// Stand-in for Prism.Plugin.Logging (Prism.Logging, .Syslog, .AppCenter): loggers that write to the debug log and send nothing over the network.
using System.Collections.Generic;
using Prism.Logging.Syslog;

namespace Prism.Logging
{
    /// <summary>
    /// Defines the logging contract, with shorthand extensions that log at Priority.None, plus a
    /// syslog-style logger and an App Center logger; neither logger uses the priority it is given.
    /// </summary>
    public enum Category { Debug, Exception, Info, Warn }

    public enum Priority { None, High, Medium, Low }

    public interface ILogger
    {
        void Log(string message, Category category, Priority priority);
        void TrackEvent(string name, IDictionary<string, string> properties);
    }

    public static class LoggerExtensions
    {
        public static void Debug(this ILogger logger, string message) => logger.Log(message, Category.Debug, Priority.None);
        public static void Info(this ILogger logger, string message) => logger.Log(message, Category.Info, Priority.None);
        public static void Warn(this ILogger logger, string message) => logger.Log(message, Category.Warn, Priority.None);
        public static void TrackEvent(this ILogger logger, string name) => logger.TrackEvent(name, null);
    }
}

namespace Prism.Logging.Syslog
{
    public interface ISyslogOptions
    {
        string HostNameOrIp { get; }
        int? Port { get; }
        string AppNameOrTag { get; }
    }

    // Formats RFC 3164-style lines (facility user) as a syslog client would, and writes them to the debug log.
    public class SyslogLogger : ILogger
    {
        readonly ISyslogOptions options;

        public SyslogLogger(ISyslogOptions options) => this.options = options;

        public void Log(string message, Category category, Priority priority)
        {
            var severity = category == Category.Exception ? 3 : category == Category.Warn ? 4 : category == Category.Info ? 6 : 7;
            System.Diagnostics.Debug.WriteLine($"<{8 + severity}>{System.DateTime.Now:MMM dd HH:mm:ss} {options?.AppNameOrTag}: {message}");
        }

        public void TrackEvent(string name, IDictionary<string, string> properties) => Log("Event " + name, Category.Info, Priority.None);
    }
}

namespace Prism.Logging.AppCenter
{
    using Microsoft.AppCenter;

    public class AppCenterLogger : ILogger
    {
        public void Log(string message, Category category, Priority priority)
        {
            switch (category)
            {
                case Category.Exception: Microsoft.AppCenter.Crashes.Crashes.TrackError(new System.Exception(message)); break;
                case Category.Warn: AppCenterLog.Warn("AppCenterLogger", message); break;
                default: AppCenterLog.Info("AppCenterLogger", message); break;
            }
        }

        public void TrackEvent(string name, IDictionary<string, string> properties) =>
            Microsoft.AppCenter.Analytics.Analytics.TrackEvent(name, properties);
    }
}
