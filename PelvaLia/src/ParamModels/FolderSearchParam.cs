/*
 * Request that holds a list of user keys. It has no default, so it stays null unless set.
 */
using System;
using System.Collections.Generic;

namespace PelvaLia.ParamModels
{
    [Serializable]
    public class FolderSearchParam
    {
        public List<Guid> EbayUserKeys { get; set; }
    }
}
