/*
 * Request shapes for message-body calls. Get and delete name one message by EbayMsgKey, search
 * carries sort fields and a PagerEntity, and the base and update classes have no members.
 */
using System;

namespace PelvaLia.ParamModels
{
    [Serializable]
    public class EbayMsgBodyParam
    {
    }
    [Serializable]
    public class EbayMsgBodyGetParam
    {
        public Guid EbayMsgKey { get; set; }
    }
    [Serializable]
    public class EbayMsgBodySearchParam
    {
        public string SortName { get; set; }
        public string SortDirection { get; set; }
        public PagerEntity Pager { get; set; }
    }

    [Serializable]
    public class EbayMsgBodyUpdateParam
    {
    }


    [Serializable]
    public class EbayMsgBodyDeleteParam
    {
        public Guid EbayMsgKey { get; set; }
    }
}
