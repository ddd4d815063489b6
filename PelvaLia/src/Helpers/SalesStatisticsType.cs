/*
 * Sales statistic kinds, counted from zero, so EbayFVF is three.
 */
namespace PelvaLia.Helpers
{
    public enum SalesStatisticsType
    {
        SalesQTY,
        SalesItemQTY,
        SalesAmount,
        EbayFVF
    }
}
