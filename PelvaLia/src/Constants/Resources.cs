/*
 * Holds string keys and message names. Two of them alias constants in PelvaLia.Helpers, so their
 * values follow those.
 */
namespace PelvaLia.Constants
{
    /// <summary>
    /// I18N键
    /// </summary>
    public static class Resources
    {
        public const string EbaySite = "EbaySite";
        public const string SKU = "SKU";
        public const string Countries = Helpers.LanguageKey.Countries;
        /// <summary>
        /// The key string is "Carriers", not the member name.
        /// </summary>
        public const string Carrier = "Carriers";
    }

    /// <summary>
    /// 消息名
    /// </summary>
    public static class MessageKeys
    {
        public const string CurrencyChange = Helpers.MessageKeys.CurrencyChangeKey;
    }
}
