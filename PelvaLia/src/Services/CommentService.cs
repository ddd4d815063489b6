/*
 * Wraps the comment endpoints of the remote API: each static method posts its argument as the
 * request body to the base API address joined with an endpoint path from APIConfig, through the
 * shared RequestProvider, and returns the ResultData unchanged. Local SQLite storage of comments
 * comes from the ServiceBase base class.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using PelvaLia.Config;
using PelvaLia.Models;
using PelvaLia.ParamModels;
using PelvaLia.Helpers;

namespace PelvaLia.Services
{
    public class CommentService : ServiceBase<MobileCommentEntity>
    {
        /// <summary>
        /// 新增留言
        /// </summary>
        /// <param name="mobileCommentEntity"></param>
        /// <returns></returns>
        public static async Task<ResultData<bool>> AddMobileCommentAsync(MobileCommentEntity mobileCommentEntity)
        {
            return await RequestProvider.Current.PostAsync<bool>($"{APIConfig.PAAPIUrl}{APIConfig.AddMobileCommentUrl}", mobileCommentEntity);
        }

        /// <summary>
        /// 搜尋留言
        /// </summary>
        /// <param name="mobileCommentSearchParam"></param>
        /// <returns></returns>
        public static async Task<ResultData<List<MobileCommentEntity>>> SearchMobileCommentAsync(MobileCommentSearchParam mobileCommentSearchParam)
        {
            // The comment list view model sends an empty search parameter here to fetch its full
            // list.
            return await RequestProvider.Current.PostAsync<List<MobileCommentEntity>>($"{APIConfig.PAAPIUrl}{APIConfig.SearchMobileCommentUrl}", mobileCommentSearchParam);
        }

    }
}
