/*
 * Two selection modes: Order has value zero and Package has value one.
 */
namespace PelvaLia.Helpers
{
    public enum SalesOrderSelectParamType
    {
        Order,
        Package
    }
}
