/*
 * Holds one site's slice of a pie chart: the site name and ID, its count, and a percentage already
 * formatted as text.
 */
namespace PelvaLia.Models
{
    public class EbayListingPieCountEntity
    {
        #region Constructors

        public EbayListingPieCountEntity()
        {
        }

        #endregion

        #region Properties

        public string EbaySite { get; set; }

        public int EbaySiteID { get; set; }

        public int Count { get; set; }

        public string Percentage { get; set; }

        #endregion
    }
}
