/*
 * Provides one static call that posts the given parameter object to the seller short-name endpoint
 * and returns the reply as a ShortNameListEntity inside ResultData.
 */
using PelvaLia.Config;
using PelvaLia.Helpers;
using PelvaLia.ParamModels;
using PelvaLia.Models;
using System;
using System.Threading.Tasks;
using System.Net.Http;
using System.Text.Json;

namespace PelvaLia.Services
{
    /// <summary>
    /// 賣家服務
    /// </summary>
    public class EbayUserService : ServiceBase<ShortNameEntity>
    {
        /// <summary>
        /// 列出賣家暱稱
        /// </summary>
        /// <param name="shortNameParam"></param>
        /// <returns></returns>
        public static async Task<ResultData<ShortNameListEntity>> GetEbayUserShortNameListAsync(EbayUserShortNameGetParam shortNameParam)
        {
            // Base URL and path are joined by concatenation, and nothing here catches errors.
            return await RequestProvider.Current.PostAsync<ShortNameListEntity>($"{APIConfig.PAAPIUrl}{APIConfig.GetEbayUserShortNameListUrl}", shortNameParam);
        }
    }
}
