/*
 * Warms the app's caches in the background by constructing view models and calling InitializeAsync
 * on each, without awaiting or keeping any of the resulting work. CacheDashboardData and
 * CacheAllData are the entry points. Each requires a logged-in user, reads its last-run time from
 * CacheHelper, skips if it ran within one or two hours, and records the new time right after
 * scheduling the work. CacheAllData also needs Internet access over Wi-Fi, then starts seven group
 * methods on thread-pool tasks. Each group waits a fixed start offset and then initializes its
 * view models one by one, separated by the shared DelayTime, so requests are spread out rather
 * than fired at once.
 */
using I18NPortable;
using PelvaLia.ViewModels;
using PelvaLia.ViewModels.Analysis.Listing.Country;
using PelvaLia.ViewModels.Analysis.Listing.Site;
using PelvaLia.ViewModels.Analysis.Listing.User;
using PelvaLia.ViewModels.Analysis.SalesOrder.Country;
using PelvaLia.ViewModels.Analysis.SalesOrder.Site;
using PelvaLia.ViewModels.Analysis.SalesOrder.User;
using PelvaLia.ViewModels.Analysis.Visit;
using PelvaLia.ViewModels.GlobalFilter;
using PelvaLia.ViewModels.Listing.ListingMarketing;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Analysis = PelvaLia.ViewModels.Analysis;
using Mobile = PelvaLia;

namespace PelvaLia.Services
{
    /// <summary>
    /// Holds no state apart from DelayTime; every member is static, so no instance is ever created.
    /// </summary>
    public class CacheDataService
    {
        /// <summary>
        /// Pause in milliseconds between successive view-model initializations inside every group
        /// method. It is a mutable public static, so a change affects all groups started
        /// afterwards. With 200, the six visit view models start at about 1000, 1200, 1400, 1600,
        /// 1800 and 2000 ms.
        /// </summary>
        public static int DelayTime = 200;

        /// <summary>
        /// 缓存Dashboard
        /// </summary>
        public static async void CacheDashboardData()
        {
            //已登录
            if (!IdentityService.IsLogin())
            {
                // When logged out, nothing is preloaded and the timestamp is not touched, so the
                // first call after login can run.
                return;
            }

            //缓存时间内不再执行
            DateTime lastRetryUploadTime = await Mobile.Helpers.CacheHelper.GetAsync<DateTime>("CacheDashboardCacheKey");
            // At most one dashboard preload per hour: a run recorded at 10:00 makes every call
            // before 11:00 return here. The stored time is written with a 43200-minute (30-day)
            // expiry, far longer than this one-hour window.
            if (DateTime.Now < lastRetryUploadTime.AddHours(1))
            {
                return;
            }

            // The view model is created on the calling thread; only its initialization is moved to
            // a pool task.
            DashboardViewModel dashboardVM = new DashboardViewModel();

            //预加载
            _ = Task.Factory.StartNew(() => 
            {
                // InitializeAsync is called from a pool thread and its returned work is not
                // awaited. The timestamp below is saved as soon as this is scheduled, so a preload
                // that fails still blocks another one for the hour.
                dashboardVM.InitializeAsync();
            });

            //更新上次预加载时间
            await Mobile.Helpers.CacheHelper.SetAsync("CacheDashboardCacheKey", DateTime.Now, DateTime.Now.AddMinutes(43200));

            Mobile.Helpers.ToastHelper.Current.DebugSendToast("预加载Dashboard数据", true);

            // Logs the managed thread ID that runs after the awaited cache write.
            Mobile.Helpers.LoggerHelper.Current.Debug("CacheDashboardData-ThreadID:" + global::System.Threading.Thread.CurrentThread.ManagedThreadId.ToString());

        }

        //缓存所有
        public static async void CacheAllData()
        {
            ///更新下载，间隔大于2小时下载
            //已登录
            if (!IdentityService.IsLogin())
            {
                // Same login gate as the dashboard preload; when logged out, nothing changes,
                // including the timestamp.
                return;
            }

            //缓存时间内不再执行
            DateTime lastRetryUploadTime = await Mobile.Helpers.CacheHelper.GetAsync<DateTime>("CacheAllDataTimeCacheKey");
            // The full preload runs at most every two hours; a run at 08:30 blocks calls until
            // 10:30.
            if (DateTime.Now < lastRetryUploadTime.AddHours(2))
            {
                return;
            }

            //判断网络类型，连接有网，并且是wifi
            IEnumerable<ConnectionProfile> connectionProfiles = Connectivity.ConnectionProfiles;

            // Network gate: without Internet access, or when Wi-Fi is not among the active
            // connection profiles, the method returns before writing the timestamp. The two-hour
            // window therefore stays measured from the last run that got past this check.
            if (Connectivity.NetworkAccess != NetworkAccess.Internet)
            {
                //No Internet
                Mobile.Helpers.LoggerHelper.Current.Debug("CacheAllData- No Internet- Return");
                return;
            }
            else
            {
                // Contains checks membership only, so Wi-Fi and cellular active together still
                // passes.
                if (!connectionProfiles.Contains(ConnectionProfile.WiFi))
                {
                    //Not wifi
                    Mobile.Helpers.LoggerHelper.Current.Debug("CacheAllData- Not wifi- Return");
                    return;
                }
            }

            //预下载缓存
            List<Task> taskList = new List<Task>();


            //1. 访问
            _ = Task.Factory.StartNew(() => 
            {
                // Seven groups are launched on separate pool tasks and none is awaited. Each
                // group's own start delay staggers its first request: 1000 ms here, 1500 for the
                // three listing groups, 2000 for sales, 2500 for messages and 200 for the rest.
                CacheAnalysisVisitData();
            });


            //2. 刊登1
            _ = Task.Factory.StartNew(() =>
            {
                CacheAnalysisListingUserData();
            });

            //3. 刊登2
            _ = Task.Factory.StartNew(() =>
            {
                CacheAnalysisListingSiteData();
            });


            //4. 刊登3
            _ = Task.Factory.StartNew(() => 
            {
                CacheAnalysisListingOtherData();
            });


            //5. 销售1
            _ = Task.Factory.StartNew(() => 
            {
                CacheAnalysisSalesOrderData();
            });


            //6. 邮件
            _ = Task.Factory.StartNew(() => 
            {
                CacheEbayMsgData();
            });


            //7. 其他
            _ = Task.Factory.StartNew(() => 
            {
                CacheOtherData();
            });

            // Execution reaches this point as soon as the seven tasks are queued; the timestamp
            // below is written without waiting for any of them.
            Mobile.Helpers.LoggerHelper.Current.Debug("CacheAllData-BeforeWaitAll-ThreadID:" + global::System.Threading.Thread.CurrentThread.ManagedThreadId.ToString());


            //更新上次下载时间
            await Mobile.Helpers.CacheHelper.SetAsync("CacheAllDataTimeCacheKey", DateTime.Now, DateTime.Now.AddMinutes(43200));


            Mobile.Helpers.LoggerHelper.Current.Debug("CacheAllData-WaitAll-ThreadID:" + global::System.Threading.Thread.CurrentThread.ManagedThreadId.ToString());
        }

        /// <summary>
        /// 缓存数据
        /// </summary>
        public static async void CacheAnalysisListingUserData()
        {
            // Listing-by-user group. It starts 1500 ms after being scheduled; with DelayTime at
            // 200, the site view model starts at about 1700 ms and the SKU view model at about
            // 1900 ms.
            await Task.Delay(1500);

            // Logs the managed thread ID that runs after the initial delay; each group logs the
            // same way.
            Mobile.Helpers.LoggerHelper.Current.Debug("CacheAllData-AnalysisListing-ThreadID:" + global::System.Threading.Thread.CurrentThread.ManagedThreadId.ToString());

            // The New and End instances start back to back without a pause. They receive the same
            // localized title key and differ only in ListingType.
            ListingUserLoadMoreNewViewModel listingUserLoadMoreNewViewModel = new ListingUserLoadMoreNewViewModel(Mobile.Helpers.ListingType.New, I18N.Current["TopEbayUserNewListingInThreeDays"]);
            listingUserLoadMoreNewViewModel.InitializeAsync();

            ListingUserLoadMoreNewViewModel listingUserLoadMoreEndViewModel = new ListingUserLoadMoreNewViewModel(Mobile.Helpers.ListingType.End, I18N.Current["TopEbayUserNewListingInThreeDays"]);
            listingUserLoadMoreEndViewModel.InitializeAsync();

            //等待一段时间

            await Task.Delay(DelayTime);


            ListingUserSiteViewModel listingUserSiteViewModel = new ListingUserSiteViewModel();
            listingUserSiteViewModel.InitializeAsync();

            await Task.Delay(DelayTime);


            ListingUserSKUViewModel listingUserSKUViewModel = new ListingUserSKUViewModel();
            listingUserSKUViewModel.InitializeAsync();
        }

        /// <summary>
        /// 缓存数据
        /// </summary>
        public static async void CacheAnalysisListingSiteData()
        {
            // Listing-by-site group: New and End start at about 1500 ms and the SKU view model at
            // about 1700 ms.
            await Task.Delay(1500);

            Mobile.Helpers.LoggerHelper.Current.Debug("CacheAllData-AnalysisListing-ThreadID:" + global::System.Threading.Thread.CurrentThread.ManagedThreadId.ToString());

            PelvaLia.ViewModels.Analysis.Listing.Site.ListingSiteNewViewModel listingSiteNewViewModel = new ViewModels.Analysis.Listing.Site.ListingSiteNewViewModel(Mobile.Helpers.ListingType.New, I18N.Current["TopEbayUserNewListingInThreeDays"]);
            listingSiteNewViewModel.InitializeAsync();

            PelvaLia.ViewModels.Analysis.Listing.Site.ListingSiteNewViewModel listingSiteEndViewModel = new ViewModels.Analysis.Listing.Site.ListingSiteNewViewModel(Mobile.Helpers.ListingType.End, I18N.Current["TopEbayUserNewListingInThreeDays"]);
            listingSiteEndViewModel.InitializeAsync();

            await Task.Delay(DelayTime);

            PelvaLia.ViewModels.Analysis.Listing.Site.ListingSiteSKUViewModel listingSiteSKUViewModel = new PelvaLia.ViewModels.Analysis.Listing.Site.ListingSiteSKUViewModel();
            listingSiteSKUViewModel.InitializeAsync();
        }


        /// <summary>
        /// 缓存数据
        /// </summary>
        public static async void CacheAnalysisListingOtherData()
        {
            // Remaining listing views: the list-type view model starts at about 1500 ms and GTC at
            // about 1700 ms.
            await Task.Delay(1500);

            Mobile.Helpers.LoggerHelper.Current.Debug("CacheAllData-AnalysisListing-ThreadID:" + global::System.Threading.Thread.CurrentThread.ManagedThreadId.ToString());

            PelvaLia.ViewModels.Analysis.Listing.Other.ListingEbayListTypeViewModel listingCountryViewModel = new PelvaLia.ViewModels.Analysis.Listing.Other.ListingEbayListTypeViewModel();
            listingCountryViewModel.InitializeAsync();

            await Task.Delay(DelayTime);

            PelvaLia.ViewModels.Analysis.Listing.Other.ListingGTCViewModel listingGTCViewModel = new PelvaLia.ViewModels.Analysis.Listing.Other.ListingGTCViewModel();
            listingGTCViewModel.InitializeAsync();
        }

        /// <summary>
        /// 缓存数据
        /// </summary>
        public static async void CacheAnalysisSalesOrderData()
        {
            // Sales group: eight sales view models start 200 ms apart, from about 2000 ms to 3400
            // ms after scheduling. The three delivery view models then start right after the last
            // one, with no DelayTime between them.
            await Task.Delay(2000);

            Mobile.Helpers.LoggerHelper.Current.Debug("CacheAllData-AnalysisSales-ThreadID:" + global::System.Threading.Thread.CurrentThread.ManagedThreadId.ToString());

            SalesOrderUserViewModel salesOrderUserViewModel = new SalesOrderUserViewModel();
            salesOrderUserViewModel.InitializeAsync();

            await Task.Delay(DelayTime);


            SalesOrderUserSiteViewModel salesOrderUserSiteViewModel = new SalesOrderUserSiteViewModel();
            salesOrderUserSiteViewModel.InitializeAsync();

            await Task.Delay(DelayTime);


            SalesOrderUserCountryViewModel salesOrderUserCountryViewModel = new SalesOrderUserCountryViewModel();
            salesOrderUserCountryViewModel.InitializeAsync();

            await Task.Delay(DelayTime);


            SalesOrdeSiteViewModel salesOrdeSiteViewModel = new SalesOrdeSiteViewModel();
            salesOrdeSiteViewModel.InitializeAsync();

            await Task.Delay(DelayTime);


            SalesOrderSiteCountryViewModel salesOrderSiteCountryViewModel = new Mobile.ViewModels.Analysis.SalesOrder.Country.SalesOrderSiteCountryViewModel();
            salesOrderSiteCountryViewModel.InitializeAsync();

            await Task.Delay(DelayTime);


            SalesOrderCarrierCountryViewModel salesOrderCarrierCountryViewModel = new PelvaLia.ViewModels.Analysis.Listing.Country.SalesOrderCarrierCountryViewModel();
            salesOrderCarrierCountryViewModel.InitializeAsync();

            await Task.Delay(DelayTime);



            SalesOrderUserSKUViewModel salesOrderUserSKUViewModel = new PelvaLia.ViewModels.Analysis.SalesOrder.User.SalesOrderUserSKUViewModel();
            salesOrderUserSKUViewModel.InitializeAsync();

            await Task.Delay(DelayTime);


            SalesOrderSiteSKUViewModel salesOrderSiteSKUViewModel = new PelvaLia.ViewModels.Analysis.SalesOrder.Site.SalesOrderSiteSKUViewModel();
            salesOrderSiteSKUViewModel.InitializeAsync();


            //Delivery
            PelvaLia.ViewModels.Analysis.Delivery.User.DeliveryUserCarrierViewModel deliveryUserCarrierViewModel = new PelvaLia.ViewModels.Analysis.Delivery.User.DeliveryUserCarrierViewModel();
            deliveryUserCarrierViewModel.InitializeAsync();

            PelvaLia.ViewModels.Analysis.Delivery.User.DeliveryUserShippingViewModel deliveryUserShippingViewModel = new PelvaLia.ViewModels.Analysis.Delivery.User.DeliveryUserShippingViewModel();
            deliveryUserShippingViewModel.InitializeAsync();

            PelvaLia.ViewModels.Analysis.Delivery.Other.DeliveryCarrierShippingViewModel deliveryCarrierShippingViewModel = new PelvaLia.ViewModels.Analysis.Delivery.Other.DeliveryCarrierShippingViewModel();
            deliveryCarrierShippingViewModel.InitializeAsync();
        }

        /// <summary>
        /// Visit group: six view models start at roughly 1000, 1200, 1400, 1600, 1800 and 2000 ms
        /// after scheduling.
        /// </summary>
        public static async void CacheAnalysisVisitData()
        {
            await Task.Delay(1000);

            Mobile.Helpers.LoggerHelper.Current.Debug("CacheAllData-AnalysisVisit-ThreadID:" + global::System.Threading.Thread.CurrentThread.ManagedThreadId.ToString());

            VisitPeriodTimeViewModel visitPeriodTimeViewModel = new VisitPeriodTimeViewModel();
            visitPeriodTimeViewModel.InitializeAsync();

            await Task.Delay(DelayTime);


            VisitCountryViewModel visitCountryViewModel = new VisitCountryViewModel();
            visitCountryViewModel.InitializeAsync();

            await Task.Delay(DelayTime);


            VisitDeviceViewModel visitDeviceViewModel = new VisitDeviceViewModel();
            visitDeviceViewModel.InitializeAsync();

            await Task.Delay(DelayTime);


            VisitOSViewModel visitOSViewModel = new VisitOSViewModel();
            visitOSViewModel.InitializeAsync();

            await Task.Delay(DelayTime);


            VisitBrowserViewModel visitBrowserViewModel = new VisitBrowserViewModel();
            visitBrowserViewModel.InitializeAsync();

            await Task.Delay(DelayTime);


            VisitMobileViewModel visitMobileViewModel = new VisitMobileViewModel();
            visitMobileViewModel.InitializeAsync();
        }

        /// <summary>
        /// 缓存数据
        /// </summary>
        public static async void CacheEbayMsgData()
        {
            // Message group: the 2500 ms start plus one extra DelayTime comes before the first
            // view model, so menu, tag and folder start at about 2700, 2900 and 3100 ms.
            await Task.Delay(2500);

            Mobile.Helpers.LoggerHelper.Current.Debug("CacheAllData-EbayMsg-ThreadID:" + global::System.Threading.Thread.CurrentThread.ManagedThreadId.ToString());

            await Task.Delay(DelayTime);


            EbayMsgMenuViewModel ebayMsgMenuViewModel = new EbayMsgMenuViewModel();
            ebayMsgMenuViewModel.InitializeAsync();

            await Task.Delay(DelayTime);


            EbayMsgTagViewModel ebayMsgTagViewModel = new EbayMsgTagViewModel();
            ebayMsgTagViewModel.InitializeAsync();

            await Task.Delay(DelayTime);


            EbayMsgFolderViewModel ebayMsgFolderViewModel = new EbayMsgFolderViewModel();
            ebayMsgFolderViewModel.InitializeAsync();
        }

        /// <summary>
        /// Filters and marketing group. It starts after only DelayTime, and a fixed 1000 ms gap
        /// after the SKU marketing view splits it into two bursts. With 200, the last filter view
        /// model starts at about 2200 ms.
        /// </summary>
        public static async void CacheOtherData()
        {
            await Task.Delay(DelayTime);



            ListingMarketingLessViewedViewModel listingMarketingLessViewedViewModel = new ListingMarketingLessViewedViewModel();
            listingMarketingLessViewedViewModel.InitializeAsync();

            await Task.Delay(DelayTime);


            ViewModels.Analysis.SKU.SKUMarketing.SKUMarketingLessViewedViewModel sKUMarketingLessViewedViewModel = new ViewModels.Analysis.SKU.SKUMarketing.SKUMarketingLessViewedViewModel();
            sKUMarketingLessViewedViewModel.InitializeAsync();

            // The longer pause separates the two marketing lists from the message list and the
            // filter view models.
            await Task.Delay(1000);


            Mobile.Helpers.LoggerHelper.Current.Debug("CacheAllData-Other-ThreadID:" + global::System.Threading.Thread.CurrentThread.ManagedThreadId.ToString());

            MessageListViewModel messageListViewModel = new MessageListViewModel();
            messageListViewModel.InitializeAsync();

            await Task.Delay(DelayTime);


            CurrencyFilterViewModel currencyFilterViewModel = new CurrencyFilterViewModel();
            currencyFilterViewModel.InitializeAsync();

            await Task.Delay(DelayTime);


            EbayUserEbayMsgFilterViewModel ebayUserEbayMsgFilterViewModel = new EbayUserEbayMsgFilterViewModel();
            ebayUserEbayMsgFilterViewModel.InitializeAsync();

            await Task.Delay(DelayTime);


            EbayUserFilterViewModel ebayUserFilterViewModel = new EbayUserFilterViewModel();
            ebayUserFilterViewModel.InitializeAsync();

            await Task.Delay(DelayTime);


            EbayUserAndSiteMultiSelectFilterViewModel ebayUserAndSiteMultiSelectFilterViewModel = new EbayUserAndSiteMultiSelectFilterViewModel();
            // No group produces a timestamp or completion signal; CacheAllData only learns that
            // the groups were scheduled.
            ebayUserAndSiteMultiSelectFilterViewModel.InitializeAsync();
        }
    }
}
