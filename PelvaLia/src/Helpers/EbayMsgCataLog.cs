/*
 * Fixed numbers for message menu catalogs, flag colours, message sources and question types.
 * Catalog values fall in the bands 0–6, 11–16, 21–22 and 100–105. Because these numbers are used
 * as CatalogID, every member keeps an explicit value.
 */
namespace PelvaLia.Helpers
{
    /// <summary>
    /// 消息菜单分类；数值即EbayMsgService.SearchEbayMsgFromSqliteAsync中的CatalogID
    /// </summary>
    public enum EbayMsgCataLog
    {
        Inbox = 0,
        Customer = 1,
        Ebay = 2,
        Sent = 3,
        EbayMsgFolder = 4,
        EbayMsgTag = 5,
        Trash = 6,
        BeforeSale = 11,
        AfterSale = 12,
        General = 13,
        Payment = 14,
        Shipping = 15,
        Multiple = 16,
        HighPriority = 21,
        Other = 22,
        Category = 100,
        Unread = 101,
        EbayFlagged = 102,
        Color = 103,
        Queue = 104,
        Log = 105
    }

    /// <summary>
    /// 标记颜色（EbayMsgCustomEntity.Flag）
    /// </summary>
    public enum FlagColor
    {
        /// <summary>
        /// Starts at 1, so a default 0 matches no colour; EbayMsgMenuEntity then falls back to
        /// white.
        /// </summary>
        Blue = 1,
        Green = 2,
        Violet = 3,
        Orange = 4
    }

    /// <summary>
    /// 消息来源：0-问题，1-eBay发送，2-PA问题
    /// </summary>
    public enum EbayMsgSourceType
    {
        From_Ebay_Inbox = 0,
        From_Ebay_Sent = 1
    }

    /// <summary>
    /// eBay问题类型（EbayMsgCustomEntity.EbayQuestionType）；其他值为一般问题
    /// </summary>
    public static class EbayMsgQuestionType
    {
        /// <summary>
        /// These are int constants, not an enum, so the type accepts any value outside 1–3.
        /// </summary>
        public const int CICM = 1;
        public const int SCF = 2;
        public const int EbayForward = 3;
    }
}
