/*
 * Visit statistic kinds, valued zero to four in declaration order.
 */
namespace PelvaLia.Helpers
{
    public enum VisitStatisticsType
    {
        VisitCountry,
        VisitOS,
        VisitBrowser,
        VisitDevices,
        VisitDevicesType
    }
}
