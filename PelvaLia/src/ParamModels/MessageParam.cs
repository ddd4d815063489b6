/*
 * Request shapes for mobile messages: a paged search whose Pager is created per instance, a lookup
 * by key with a push type, and a read update whose key is Required.
 */
using System;

namespace PelvaLia.ParamModels
{
    [Serializable]
    public class MobileMessageSearchParam
    {
        public PagerEntity Pager { get; set; } = new PagerEntity();
    }

    [Serializable]
    public class MobileMessageGetParam
    {
        public Guid MessageKey { get; set; }
        public int PushType { get; set; }
    }

    [Serializable]
    public class MobileReadMessageUpdateParam
    {
        [System.ComponentModel.DataAnnotations.Required]
        public Guid MessageKey { get; set; }
    }
}
