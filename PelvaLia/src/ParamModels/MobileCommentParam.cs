/*
 * Request shapes for mobile-comment calls. Get and delete name one comment by MobileCommentKey,
 * search carries only a sort name and direction with no pager, and the base and update classes are
 * empty.
 */
using System;

namespace PelvaLia.ParamModels
{
    [Serializable]
    public class MobileCommentParam
    {
    }
    [Serializable]
    public class MobileCommentGetParam
    {
        public Guid MobileCommentKey { get; set; }
    }
    [Serializable]
    public class MobileCommentSearchParam
    {
        public string SortName { get; set; }
        public string SortDirection { get; set; }
    }

    [Serializable]
    public class MobileCommentUpdateParam
    {
    }


    [Serializable]
    public class MobileCommentDeleteParam
    {
        public Guid MobileCommentKey { get; set; }
    }
}
