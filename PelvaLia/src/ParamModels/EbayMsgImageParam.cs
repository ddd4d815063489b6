/*
 * Request shapes for message-image calls. Get and delete name one image by EbayMsgImageKey, search
 * carries sort fields and a PagerEntity, and the base and update classes have no members.
 */
using System;

namespace PelvaLia.ParamModels
{
    [Serializable]
    public class EbayMsgImageParam
    {
    }
    [Serializable]
    public class EbayMsgImageGetParam
    {
        public Guid EbayMsgImageKey { get; set; }
    }
    [Serializable]
    public class EbayMsgImageSearchParam
    {
        public string SortName { get; set; }
        public string SortDirection { get; set; }
        public PagerEntity Pager { get; set; }
    }

    [Serializable]
    public class EbayMsgImageUpdateParam
    {
    }


    [Serializable]
    public class EbayMsgImageDeleteParam
    {
        public Guid EbayMsgImageKey { get; set; }
    }
}
