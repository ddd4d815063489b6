/*
 * Inbox totals split into All, Unread and Read counts.
 */
namespace PelvaLia.Models
{
    public class EbayMsgInboxCountEntity
    {
        public int All { get; set; }

        public int Unread { get; set; }

        public int Read { get; set; }

    }
}
