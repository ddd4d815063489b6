/*
 * Request to send a message for the sales orders listed in SalesOrderKeys. It has one flag and one
 * body per channel (eBay message and email), a shared Subject and a CCMeEmail value.
 */
using System;

namespace PelvaLia.ParamModels
{
    [Serializable]
    public class EbayMsgSendMsgParam
    {
        public Guid[] SalesOrderKeys { get; set; }
        public string EbayMsgBody { get; set; }
        public string Subject { get; set; }
        public string EmailBody { get; set; }
        public bool EbayMsg { get; set; }
        public Guid EbayMsgQueueKey { get; set; }
        public bool Email { get; set; }

        public string CCMeEmail { get; set; }
    }
}
