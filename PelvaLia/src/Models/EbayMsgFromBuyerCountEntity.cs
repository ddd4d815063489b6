/*
 * Buyer message counts: an All total, a before-sale and after-sale split, and per-topic counts for
 * general, payment, shipping and multiple-item shipping.
 */
namespace PelvaLia.Models
{
    public class EbayMsgFromBuyerCountEntity
    {

        public int All { get; set; }
        
        public int BeforeSale { get; set; }
        
        public int AfterSale { get; set; }
        
        public int General { get; set; }
        
        public int Payment { get; set; }
        
        public int Shipping { get; set; }
        
        public int MultipleItemShipping { get; set; }

    }
}
