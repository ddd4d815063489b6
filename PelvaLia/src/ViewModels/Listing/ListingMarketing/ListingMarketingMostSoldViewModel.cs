/*
 * Loads the marketing figures for the eBay accounts, sites and currency chosen in AppPreferences
 * and shows only the MostSold part of the result. InitializeAsync hashes those selections through
 * GetBaseKey into a cache key and fetches through CacheHelper, whose factory calls the analysis
 * service. It then refills MostSoldCollection and sets LoadStatus, and RefreshCommand reruns the
 * same path.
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
    /// Listing营销 卖得好
    /// </summary>
    public class ListingMarketingMostSoldViewModel : BaseViewModel
    {
        /// <summary>
        /// Listing营销缓存键值
        /// </summary>
        const string ListingMarketingCacheKey = "PelvaLia.ViewModels.Listing.ListingMarketing";

        private ObservableCollection<EbayListingMarketingEntity> mostSoldCollection = new ObservableCollection<EbayListingMarketingEntity>();
        /// <summary>
        /// Stays at 250 in this class, because nothing here assigns MostSoldHeightRequest.
        /// </summary>
        private double mostSoldHeightRequest = 250d;

        /// <summary>
        /// 卖得好
        /// </summary>
        public ObservableCollection<EbayListingMarketingEntity> MostSoldCollection { get => mostSoldCollection; set { mostSoldCollection = value; RaisePropertyChanged(() => MostSoldCollection); } }

        /// <summary>
        /// 列表高度
        /// </summary>
        public double MostSoldHeightRequest { get => mostSoldHeightRequest; set { mostSoldHeightRequest = value; RaisePropertyChanged(() => MostSoldHeightRequest); } }

        /// <summary>
        /// 初始化
        /// </summary>
        public override async void InitializeAsync()
        {
            IsBusy = true;
            try
            {
                // The prefix string matches the most-viewed page and the hash is built the same
                // way, so both pages pass identical keys for identical selections. The expiry
                // passed is 30 * 4 = 120 minutes from now.
                var transaction = await CacheHelper.GetOrSetAsync<EbayMarketingGetEntity<EbayListingMarketingEntity>>
                    ($"{ListingMarketingCacheKey}{GetBaseKey()}", async () =>
                    {
                        var result = await OnLineAnalysisService.GetEbayListingMarketingCount(GetBaseParam());
                        return CheckResultData(result);
                    }, DateTime.Now.AddMinutes(30 * 4));
                // Runs only after the fetch returns; if the fetch throws, the catch is reached
                // first and the earlier items stay in the list.
                MostSoldCollection.Clear();
                if (null == transaction)
                {
                    LoadStatus = LoadMoreStatus.StausNodata;
                    return;
                }
                // A result that has nothing under MostSold is treated the same as a missing
                // result.
                if (transaction.MostSold.IsNoData())
                {
                    LoadStatus = LoadMoreStatus.StausNodata;
                    return;
                }
                transaction.MostSold.ForEach(item => { MostSoldCollection.Add(item); });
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
                // Runs after every path, including the early returns and the catch, so IsBusy
                // stays true for a further half second each time.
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
                // A null selection leaves the matching field at its default, in both the request
                // and the key.
                if (AppPreferences.CurrentSelectedEbayUserList != null)
                    param.EbayUserKeys = AppPreferences.CurrentSelectedEbayUserList.Select(s => s.EbayUserKey).ToList();
                if (AppPreferences.CurrentSelectedEbaySiteList != null)
                    param.EbaySites = AppPreferences.CurrentSelectedEbaySiteList.Select(s => s.EbaySiteID).ToList();
                param.MsCCode = AppPreferences.CurrentSelectedCurrency;
                return param;
            }
            catch (Exception ex)
            {
                // Returns the fields that were set before the failure, and the cache key is then
                // hashed from that partial parameter.
                LoggerHelper.Current.Error(ex.ToString());
                return param;
            }
        }

        /// <summary>
        /// 基础参数KEY
        /// </summary>
        public string GetBaseKey()
        {
            // Equal selections give equal JSON and so the same hash. List order counts: sites [A,
            // B] and [B, A] give different keys.
            var baseKey = EncryptHelper.GetMD5(Newtonsoft.Json.JsonConvert.SerializeObject(GetBaseParam()));
            return baseKey;
        }

        public ICommand RefreshCommand => new Command(InitializeAsync);
    }
}
