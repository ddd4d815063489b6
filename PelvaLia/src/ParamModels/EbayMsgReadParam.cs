/*
 * Request to set a batch of messages read or unread. EbayMsgMarkInfo adds nothing to
 * EbayMsgEbayFlaggedInfo, and both properties are marked Required for data-annotation validation.
 */
using System;
using System.Collections.Generic;

namespace PelvaLia.ParamModels
{
    public class EbayMsgMarkInfo : EbayMsgEbayFlaggedInfo
    {
    }
    [Serializable]
    public class EbayMsgReadParam
    {
        /// <summary>
        /// 是ebaymsg集合的key
        /// </summary>
        [System.ComponentModel.DataAnnotations.Required]
        public List<EbayMsgMarkInfo> EbayMsgMarkInfo { get; set; }
        /// <summary>
        /// 用是否已读标记
        /// </summary>
        [System.ComponentModel.DataAnnotations.Required]
        public bool EbayMsgRead { get; set; }
    }
}
