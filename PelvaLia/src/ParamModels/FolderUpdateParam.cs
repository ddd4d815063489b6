/*
 * Request to give the folder identified by FolderKey the name in FolderName.
 */
using System;

namespace PelvaLia.ParamModels
{
    [Serializable]
    public class FolderUpdateParam
    {
        public Guid FolderKey { get; set; }
        public string FolderName { get; set; }
    }
}
