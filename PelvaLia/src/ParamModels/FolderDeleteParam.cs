/*
 * Request that names the folder to delete by its FolderKey.
 */
using System;

namespace PelvaLia.ParamModels
{
    [Serializable]
    public class FolderDeleteParam
    {
        public Guid FolderKey { get; set; }
    }
}
