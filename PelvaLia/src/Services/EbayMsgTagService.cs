/*
 * Fetches the list of custom eBay message tags by posting the search parameter to the PA API,
 * returning the server's ResultData unchanged with no local caching.
 */
using PelvaLia.Config;
using PelvaLia.Helpers;
using PelvaLia.Models;
using PelvaLia.ParamModels;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace PelvaLia.Services
{
    public class EbayMsgTagService : ServiceBase<EbayMsgTagCustomEntity>
    {
        public static async Task<ResultData<List<EbayMsgTagCustomEntity>>> SearchEbayMsgTagCustomAsync(EbayMsgTagCustomSearchParam param)
        {
            var resultData =
                await RequestProvider.Current.PostAsync<List<EbayMsgTagCustomEntity>>(APIConfig.PAAPIUrl + APIConfig.SearchEbayMsgTagCustomUrl, param);

            return resultData;
        }
    }
}
