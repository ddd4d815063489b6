/*
 * Holds counts for message categories: read and unread, three day buckets (Today, Yestoday,
 * Longer), the eBay flag and four colour flags. Each count is an independent integer.
 */
using System;

namespace PelvaLia.Models
{
    [Serializable]
    public class EbayMsgCategoryCountEntity
    {

        public int Unread { get; set; }
        
        public int Read { get; set; }
        
        public int Today { get; set; }
        
        public int Yestoday { get; set; }
        
        public int Longer { get; set; }

        public int EbayFlagged { get; set; }

        public int Blue { get; set; }

        public int Green { get; set; }

        public int Orange { get; set; }

        public int Violet { get; set; }
    }
}
