/*
 * Loads the marketing figures for the eBay accounts, sites and currency selected in AppPreferences
 * and shows only the MostVisited part of the result. GetBaseParam turns the selections into a
 * request, and GetBaseKey hashes that request into the suffix of the cache key. InitializeAsync
 * fetches through CacheHelper under that key, refills MostVisitedCollection and sets LoadStatus,
 * and RefreshCommand reruns the same path.
 */
using PelvaLia.Helpers;
using PelvaLia.Models;
using PelvaLia.ParamModels.Analysis;
using PelvaLia.Services.Analysis;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace PelvaLia.ViewModels.Listing.ListingMarketing
{
    /// <summary>
    /// Listing营销 流量大
    /// </summary>
    public class ListingMarketingMostViewedViewModel : BaseViewModel
    {
        /// <summary>
        /// Listing营销缓存键值
        /// </summary>
        const string ListingMarketingCacheKey = "PelvaLia.ViewModels.Listing.ListingMarketing";

        private ObservableCollection<EbayListingMarketingEntity> mostVisitedCollection = new ObservableCollection<EbayListingMarketingEntity>();
        /// <summary>
        /// Stays at 250 in this class, because nothing here assigns MostVisitedHeightRequest.
        /// </summary>
        private double mostVisitedHeightRequest = 250d;

        /// <summary>
        /// 流量大
        /// </summary>
        public ObservableCollection<EbayListingMarketingEntity> MostVisitedCollection { get => mostVisitedCollection; set { mostVisitedCollection = value; RaisePropertyChanged(() => MostVisitedCollection); } }

        /// <summary>
        /// 列表高度
        /// </summary>
        public double MostVisitedHeightRequest { get => mostVisitedHeightRequest; set { mostVisitedHeightRequest = value; RaisePropertyChanged(() => MostVisitedHeightRequest); } }

        /// <summary>
        /// 初始化
        /// </summary>
        public override async void InitializeAsync()
        {
            IsBusy = true;
            try
            {
                // Same key prefix and hash as the most-sold page, so both pages ask CacheHelper
                // for the same key when the selections match. The expiry passed is 120 minutes
                // ahead.
                var transaction = await CacheHelper.GetOrSetAsync<EbayMarketingGetEntity<EbayListingMarketingEntity>>
                    ($"{ListingMarketingCacheKey}{GetBaseKey()}", async () =>
                    {
                        // Builds the request again instead of reusing the one hashed for the key,
                        // so both reflect the selections at the moment each call runs.
                        var result = await OnLineAnalysisService.GetEbayListingMarketingCount(GetBaseParam());
                        return CheckResultData(result);
                    }, DateTime.Now.AddMinutes(30 * 4));
                // Cleared only after a successful fetch; an exception thrown while fetching skips
                // this, so the previous items remain shown.
                MostVisitedCollection.Clear();
                if (null == transaction)
                {
                    LoadStatus = LoadMoreStatus.StausNodata;
                    return;
                }
                // A present result with nothing under MostVisited gives the same status as a
                // missing result.
                if (transaction.MostVisited.IsNoData())
                {
                    LoadStatus = LoadMoreStatus.StausNodata;
                    return;
                }
                transaction.MostVisited.ForEach(item => { MostVisitedCollection.Add(item); });
                LoadStatus = LoadMoreStatus.StausDefault;
                return;
            }
            catch (Exception ex)
            {
                LoadStatus = LoadMoreStatus.StausError;
                LoggerHelper.Current.Error(ex.ToString());
                return;
            }
            finally
            {
                // Every outcome, the early returns and the catch included, waits half a second
                // here before IsBusy turns false.
                await Task.Delay(500);
                IsBusy = false;
            }
        }

        /// <summary>
        /// 基础请求参数
        /// </summary>
        public EbayMarketingGetParam GetBaseParam()
        {
            var param = new EbayMarketingGetParam();
            try
            {
                // When a selection list is null, its field keeps its default value in both the
                // request and the key.
                if (AppPreferences.CurrentSelectedEbayUserList != null)
                    param.EbayUserKeys = AppPreferences.CurrentSelectedEbayUserList.Select(s => s.EbayUserKey).ToList();
                if (AppPreferences.CurrentSelectedEbaySiteList != null)
                    param.EbaySites = AppPreferences.CurrentSelectedEbaySiteList.Select(s => s.EbaySiteID).ToList();
                param.MsCCode = AppPreferences.CurrentSelectedCurrency;
                return param;
            }
            catch (Exception ex)
            {
                // Hands back the parameter as filled up to the failure point, and GetBaseKey then
                // hashes that partial object.
                LoggerHelper.Current.Error(ex.ToString());
                return param;
            }
        }

        /// <summary>
        /// 基础参数KEY
        /// </summary>
        public string GetBaseKey()
        {
            // The same selections serialize to the same JSON and hash to the same key. Reordered
            // lists serialize differently and give a new key.
            var baseKey = EncryptHelper.GetMD5(Newtonsoft.Json.JsonConvert.SerializeObject(GetBaseParam()));
            return baseKey;
        }

        /// <summary>
        /// Each read of this property creates a new Command that wraps InitializeAsync.
        /// </summary>
        public ICommand RefreshCommand => new Command(InitializeAsync);
    }
}
