using System;
using System.Collections.Generic;

namespace PelvaLia.ParamModels
{
    [Serializable]
    public class EbayMsgQueueCountParam
    {
        public List<Guid> EbayUserKeyList { get; set; } = new List<Guid> { };
        public int SearchType { get; set; }
        public DateTime StartDate { get; set; }
        public DateTime EndDate { get; set; }
    }
}
