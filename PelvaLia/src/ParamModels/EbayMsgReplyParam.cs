/*
 * Carries what a reply to one eBay message needs: the account and queue keys, the subject and
 * body, and the buyer, item, message, sender and site identifiers it refers to. MsgType and
 * QuestionType are plain integers.
 */
using System;

namespace PelvaLia.ParamModels
{
    [Serializable]
    public class EbayMsgReplyParam
    {
        public Guid EbayUserKey { get; set; }
        public Guid EbayMsgQueueKey { get; set; }
        public string Body { get; set; }
        public string Subject { get; set; }
        public string EbayBuyerID { get; set; }
        public string EbayItemID { get; set; }
        public string MsgID { get; set; }
        public string ExternalMsgID { get; set; }
        public string SenderID { get; set; }
        public int EbaySiteID { get; set; }
        public int MsgType { get; set; }
        /// <summary>
        /// EbayMsgTypesEnum
        /// </summary>
        public int QuestionType { get; set; }
    }
}
