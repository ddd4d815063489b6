/*
 * Counts for the eBay flag and the Blue, Green, Orange and Violet colour flags.
 */
namespace PelvaLia.Models
{
    public class EbayMsgFlagCountEntity
    {
        
        public int EbayFlagged { get; set; }
        
        public int Blue { get; set; }
        
        public int Green { get; set; }
        
        public int Orange { get; set; }

        public int Violet { get; set; }

    }
}
