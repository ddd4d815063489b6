using System;

namespace PelvaLia.ParamModels
{
    [Serializable]
    public class FolderMoveParam
    {
        /// <summary>
        /// 移动的folder key
        /// </summary>
        public Guid FolderKey { get; set; }
        /// <summary>
        /// 移动的方向1表示方上,2表示向下
        /// </summary>
        public int PriorityType { get; set; }
    }
}
