/*
 * eBay-side message counts for All, HighPriority and Other.
 */
namespace PelvaLia.Models
{
    public class EbayMsgFromEbayCountEntity
    {

        public int All { get; set; }

        public int HighPriority { get; set; }

        public int Other { get; set; }

    }
}
