/*
 * Request that carries only the name of a folder to add.
 */
using System;

namespace PelvaLia.ParamModels
{
    [Serializable]
    public class FolderAddParam
    {
        public string FolderName { get; set; }
    }
}
