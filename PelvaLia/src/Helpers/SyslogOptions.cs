/*
 * Plain settable implementation of ISyslogOptions, which LoggerHelper fills in to build its
 * SyslogLogger.
 */
using Prism.Logging.Syslog;

namespace PelvaLia.Helpers
{
    public class SyslogOptions : ISyslogOptions
    {
        public string HostNameOrIp { get; set; }

        public int? Port { get; set; }

        public string AppNameOrTag { get; set; }
    }
}
