/*
 * Request shapes for reading, searching and deleting message templates by key, each marked
 * Serializable. The search Pager has no initializer, so it stays null unless the caller sends one.
 */
using System;
using System.Collections.Generic;

namespace PelvaLia.ParamModels.EbayMsg
{
    [Serializable]
    public class EbayMsgTemplateGetParam
    {
        public Guid EbayMsgTemplateKey { get; set; }
    }

    [Serializable]
    public class EbayMsgTemplateSearchParam
    {
        public string SortName { get; set; }
        public string SortDirection { get; set; }
        public PagerEntity Pager { get; set; }
    }

    [Serializable]
    public class EbayMsgTemplateDeleteParam
    {
        public List<Guid> EbayMsgTemplateKeys { get; set; }
    }
}
