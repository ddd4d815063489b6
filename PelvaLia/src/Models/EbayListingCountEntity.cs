/*
 * Holds one named count, a label paired with an integer tally, with no behaviour of its own.
 */
namespace PelvaLia.Models
{
    // Ebay Listing 資訊
    public class EbayListingCountEntity
    {
        #region Constructors

        public EbayListingCountEntity()
        {
        }

        #endregion

        #region Properties

        public string Name { get; set; }

        public int Count { get; set; }

        #endregion
    }
}
