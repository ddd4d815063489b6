/*
 * Passes its message key straight to EbayUserFilterPage and adds no behavior of its own.
 */
namespace PelvaLia.Views.GlobalFilter
{
    /// <summary>
    /// 消息中心的eBay账号筛选（与EbayUserFilterPage相同的单选弹出框）
    /// </summary>
    public class EbayUserEbayMsgFilterPage : EbayUserFilterPage
    {
        public EbayUserEbayMsgFilterPage(string messageKey) : base(messageKey)
        {
        }
    }
}
