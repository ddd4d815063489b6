/*
 * Background maintenance for a logged-in user. RetryUploadDataToServer queues a re-upload of
 * in-app purchase records, and CleanUpExpiredData deletes stored eBay messages at most once a day.
 * Both start their work on pool tasks and return without waiting for it.
 */
using PelvaLia.Services.System;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Mobile = PelvaLia;

namespace PelvaLia.Services
{
    public class DataSyncService
    {
        /// <summary>
        /// 重试上传数据到服务器
        /// </summary>
        public static void RetryUploadDataToServer()
        {
            //已登录
            if (!IdentityService.IsLogin())
            {
                // When logged out, no upload is queued.
                return;
            }

            //预下载缓存
            List<Task> taskList = new List<Task>();

            //1. 重复内购记录
            _ = Task.Factory.StartNew(() =>
            {
                // The upload task returned here is dropped together with the outer task, so its
                // outcome is not observed by this method.
                return InAppPurchaseService.UploadAllPurchaseToServerAsync();
            });

            Mobile.Helpers.LoggerHelper.Current.Debug("RetryUploadDataToServer-ThreadID:" + global::System.Threading.Thread.CurrentThread.ManagedThreadId.ToString());

        }

        /// <summary>
        /// 清理过期数据
        /// </summary>
        public static async void CleanUpExpiredData()
        {
            //已登录
            if (!IdentityService.IsLogin())
            {
                return;
            }

            //缓存时间内不再执行
            DateTime lastRetryUploadTime = await Mobile.Helpers.CacheHelper.GetAsync<DateTime>("CleanUpExpiredDataCacheKey");

            //10天
            if (DateTime.Now > lastRetryUploadTime.AddDays(10))
            {
                //1. 邮箱
                Mobile.ViewModels.DashboardViewModel dashboardVM = new Mobile.ViewModels.DashboardViewModel();
                // More than 10 days since the last clean-up passes 0 to the delete call, and
                // between 1 and 10 days passes 43200000. For example, a clean-up 3 days ago takes
                // the second branch. The DashboardViewModel built in each branch is not passed to
                // the delete call.
                _ = Task.Factory.StartNew(() =>
                {
                    return EbayMsgService.DeleteEbayMsgFromThirtyDaysAgo(0);
                });
            }
            //24小时
            else if (DateTime.Now > lastRetryUploadTime.AddDays(1))
            {
                //1. 邮箱
                Mobile.ViewModels.DashboardViewModel dashboardVM = new Mobile.ViewModels.DashboardViewModel();
                _ = Task.Factory.StartNew(() =>
                {
                    return EbayMsgService.DeleteEbayMsgFromThirtyDaysAgo(43200000);
                });
            }
            else
            {
                // Within 24 hours of the last clean-up, the method returns without running
                // anything or touching the timestamp.
                return;
            }

            //更新上次清理时间
            await Mobile.Helpers.CacheHelper.SetAsync("CleanUpExpiredDataCacheKey", DateTime.Now, DateTime.Now.AddMinutes(43200));
        }
    }
}
