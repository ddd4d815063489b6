/*
 * Message count for one eBay user, given by EbayUserKey and ShortName.
 */
using System;

namespace PelvaLia.Models
{
    [Serializable]
    public class EbayMsgEbayUserCountEntity
    {

        public Guid EbayUserKey { get; set; }

        public string ShortName { get; set; }

        public int Count { get; set; }

    }
}
