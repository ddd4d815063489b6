/*
 * Shipped statistic kinds, valued zero to four in declaration order.
 */
namespace PelvaLia.Helpers
{
    public enum ShippedStatisticsType
    {
        ShippedItem,
        SalesAmount,
        ShippedActualShippingFee,
        ShippedProductCost,
        ShippedeBayFVF
    }
}
