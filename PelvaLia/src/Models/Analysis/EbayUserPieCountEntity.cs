/*
 * Holds an eBay user name's count and its share as preformatted text.
 */
namespace PelvaLia.Models.Analysis
{
    public class EbayUserPieCountEntity
    {
        public string EbayUserName { get; set; }
        public int Count { get; set; }
        public string Percentage { get; set; }
    }
}
