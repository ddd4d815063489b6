/*
 * Fetches custom folder lists from the remote API: each static method posts its search parameter
 * to the base API address plus an endpoint path from APIConfig and returns the ResultData list as
 * received. The two methods differ only in parameter type, endpoint and result entity.
 */
using PelvaLia.Models;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using PelvaLia.Config;
using PelvaLia.ParamModels;
using PelvaLia.Helpers;

namespace PelvaLia.Services
{
    /// <summary>
    /// Services-Folder
    /// </summary>
    public class EbayMsgFolderService : ServiceBase<EbayMsgPAFolderCustomEntity>
    {
        public static async Task<ResultData<List<EbayMsgPAFolderCustomEntity>>> SearchEbayMsgPAFolderCustomAsync(FolderSearchParam param)
        {
            return await RequestProvider.Current.PostAsync<List<EbayMsgPAFolderCustomEntity>>($"{APIConfig.PAAPIUrl}{APIConfig.SearchEbayMsgPAFolderCustomUrl}", param);
        }

        public static async Task<ResultData<List<EbayMsgFolderCustomEntity>>> SearchEbayMsgFolderCustomAsync(EbayMsgFolderCustomSearchParam param)
        {
            return await RequestProvider.Current.PostAsync<List<EbayMsgFolderCustomEntity>>($"{APIConfig.PAAPIUrl}{APIConfig.SearchEbayMsgFolderCustomUrl}", param);
        }


    }
}
