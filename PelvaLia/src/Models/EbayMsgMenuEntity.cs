/*
 * One row of the message menu, with computed properties that derive a display colour and two flags
 * from the catalog and the flag colour.
 */
using PelvaLia.Helpers;
using System;

namespace PelvaLia.Models
{
    /// <summary>
    /// 消息菜单行
    /// </summary>
    [Serializable]
    public class EbayMsgMenuEntity
    {
        public string MenuName { get; set; }

        /// <summary>
        /// 层级 0/1/2
        /// </summary>
        public int MenuLevel { get; set; }

        /// <summary>
        /// 未读/总数
        /// </summary>
        public string RecordCount { get; set; }

        public EbayMsgCataLog CataLog { get; set; }

        public string MenuIcon { get; set; }

        public FlagColor Color { get; set; }

        public Guid EbayMsgPAFolderKey { get; set; } = Guid.Empty;

        public Guid EbayMsgTagKey { get; set; } = Guid.Empty;

        public bool IsColor => CataLog == EbayMsgCataLog.Color;

        /// <summary>
        /// Example: Green gives the Xamarin green; 0 or any unnamed value gives white.
        /// </summary>
        public Xamarin.Forms.Color MenuColor => Color switch
        {
            FlagColor.Blue => Xamarin.Forms.Color.Blue,
            FlagColor.Green => Xamarin.Forms.Color.Green,
            FlagColor.Violet => Xamarin.Forms.Color.Violet,
            FlagColor.Orange => Xamarin.Forms.Color.Orange,
            _ => Xamarin.Forms.Color.White
        };

        /// <summary>
        /// Returns RecordCount as it is, with no formatting applied.
        /// </summary>
        public string RecordCountFormat => RecordCount;

        /// <summary>
        /// False only for Category rows; every other catalog returns true.
        /// </summary>
        public bool IsNeedToJump => CataLog != EbayMsgCataLog.Category;
    }
}
