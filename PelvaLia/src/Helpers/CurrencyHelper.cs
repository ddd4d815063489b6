using PelvaLia.Models;
using System;
using System.Collections.Generic;
using System.Collections.Concurrent;

namespace PelvaLia.Helpers
{
    /// <summary>
    /// Maps currency codes to display symbols. The map is filled on the first lookup.
    /// </summary>
    public static class CurrencyHelper
    {
        /// <summary>
        /// 币种缓存
        /// </summary>
        private static ConcurrentDictionary<string, string> CurrencyDictionary = new ConcurrentDictionary<string, string>();

        /// <summary>
        /// 初始化币种数据
        /// </summary>
        public static void LoadCurrencyData()
        {
            CurrencyDictionary.TryAdd("CNY", "¥");
            CurrencyDictionary.TryAdd("USD", "$");
            CurrencyDictionary.TryAdd("GBP", "￡");
            CurrencyDictionary.TryAdd("AUD", "A$");
            CurrencyDictionary.TryAdd("EUR", "€");
            CurrencyDictionary.TryAdd("USD", "$");
            CurrencyDictionary.TryAdd("GBP", "￡");
        }


        /// <summary>
        /// 根据简写获取币种符号
        /// </summary>
        /// <returns></returns>
        public static string GetCurrencySymbol(string shorthand)
        {
            try
            {
                // Any thread that does not yet see the code loads the data itself. TryAdd
                // on a ConcurrentDictionary skips keys that already exist instead of throwing, so
                // the double load does no harm.
                if (!CurrencyDictionary.ContainsKey(shorthand))
                {
                    LoadCurrencyData();
                }

                // A code with no entry, e.g. "CAD", throws KeyNotFoundException, and a null code
                // throws ArgumentNullException. Both are caught below, so the caller gets "".
                var symbol = CurrencyDictionary[shorthand];
                if (symbol == null)
                    return "";

                return symbol;
            }
            catch (Exception ex)
            {
                LoggerHelper.Current.Error(ex.ToString());
                return "";
            }
        }
    }
}
