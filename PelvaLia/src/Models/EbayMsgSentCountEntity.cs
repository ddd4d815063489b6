/*
 * Sent-message counts split into Today, Yestoday and Longer.
 */
namespace PelvaLia.Models
{
    public class EbayMsgSentCountEntity
    {

        public int Today { get; set; }

        public int Yestoday { get; set; }

        public int Longer { get; set; }

    }
}
