/*
 * Reuses the listing dashboard row, including its zero-to-dash display properties, for order
 * counts without adding members.
 */
namespace PelvaLia.Models
{
    public class EbayOrderDashboardCountEntity : EbayListingDashboardCountEntity
    {
        #region Constructors

        public EbayOrderDashboardCountEntity()
        {
        }

        #endregion
    }
}
