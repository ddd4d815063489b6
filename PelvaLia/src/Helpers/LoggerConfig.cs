/*
 * Defines log levels ordered upward from DEBUG as 0, and the available logging back-ends. A
 * mutable static field picks the back-end and stays AppCenter unless reassigned.
 */
namespace PelvaLia.Helpers
{
    /// <summary>
    /// 日志级别（由低到高）
    /// </summary>
    public enum Level
    {
        DEBUG,
        INFO,
        WARN,
        ERROR,
        TrackEvent
    }

    public enum LoggerType
    {
        AppCenter,
        AppInsights,
        Graylog,
        LogglyHttp,
        LogglySyslog,
        Syslog
    }

    /// <summary>
    /// 日志配置
    /// </summary>
    public static class LoggerConfig
    {
        public static LoggerType loggerType = LoggerType.AppCenter;
    }
}
