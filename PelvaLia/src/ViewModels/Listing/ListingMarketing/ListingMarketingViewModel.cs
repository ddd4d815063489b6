/*
 * Loads the marketing figures for the eBay accounts, sites and currency chosen in AppPreferences
 * and spreads one result over four lists: most visited, no visits, most sold and no sales.
 * InitializeAsync fetches through CacheHelper under a key made of a prefix plus the GetBaseKey
 * hash. It then refills all four collections, sizes each list from its item count and sets
 * LoadStatus together with the NoData and HasData flags. GetBaseParam supplies both the hash input
 * and the service request, and RefreshCommand reruns the whole load.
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
    /// OnLine Listing营销
    /// </summary>
    public class ListingMarketingViewModel : BaseViewModel
    {
        /// <summary>
        /// Listing营销
        /// </summary>
        const string MostVisitedCollectionSqliteKeyValueTableKey = "Analysis.Listing.OnLineListingMarketingViewModel.MostVisitedCollection";
        const string NoVisitedCollectionSqliteKeyValueTableKey = "Analysis.Listing.OnLineListingMarketingViewModel.NoVisitedCollection";
        const string MostSoldCollectionSqliteKeyValueTableKey = "Analysis.Listing.OnLineListingMarketingViewModel.MostSoldCollection";
        const string NoSoldCollectionSqliteKeyValueTableKey = "Analysis.Listing.OnLineListingMarketingViewModel.NoSoldCollection";

        /// <summary>
        /// These four collections keep their instances, and each load clears and refills them
        /// instead of assigning new ones through the setters.
        /// </summary>
        private ObservableCollection<EbayListingMarketingEntity> mostVisitedCollection = new ObservableCollection<EbayListingMarketingEntity>();
        private ObservableCollection<EbayListingMarketingEntity> noVisitedCollection = new ObservableCollection<EbayListingMarketingEntity>();
        private ObservableCollection<EbayListingMarketingEntity> mostSoldCollection = new ObservableCollection<EbayListingMarketingEntity>();
        private ObservableCollection<EbayListingMarketingEntity> noSoldCollection = new ObservableCollection<EbayListingMarketingEntity>();
        /// <summary>
        /// All four heights start at 250 and are replaced on each successful load by the count
        /// formula in InitializeAsync.
        /// </summary>
        private double mostVisitedHeightRequest = 250d;
        private double noVisitedHeightRequest = 250d;
        private double mostSoldHeightRequest = 250d;
        private double noSoldHeightRequest = 250d;

        /// <summary>
        /// 流量大
        /// </summary>
        public ObservableCollection<EbayListingMarketingEntity> MostVisitedCollection { get => mostVisitedCollection; set { mostVisitedCollection = value; RaisePropertyChanged(() => MostVisitedCollection); } }

        /// <summary>
        /// 流量小
        /// </summary>
        public ObservableCollection<EbayListingMarketingEntity> NoVisitedCollection { get => noVisitedCollection; set { noVisitedCollection = value; RaisePropertyChanged(() => NoVisitedCollection); } }

        /// <summary>
        /// 卖得好
        /// </summary>
        public ObservableCollection<EbayListingMarketingEntity> MostSoldCollection { get => mostSoldCollection; set { mostSoldCollection = value; RaisePropertyChanged(() => MostSoldCollection); } }

        /// <summary>
        /// 卖得差
        /// </summary>
        public ObservableCollection<EbayListingMarketingEntity> NoSoldCollection { get => noSoldCollection; set { noSoldCollection = value; RaisePropertyChanged(() => NoSoldCollection); } }

        /// <summary>
        /// 列表高度
        /// </summary>
        public double MostVisitedHeightRequest { get => mostVisitedHeightRequest; set { mostVisitedHeightRequest = value; RaisePropertyChanged(() => MostVisitedHeightRequest); } }
        public double NoVisitedHeightRequest { get => noVisitedHeightRequest; set { noVisitedHeightRequest = value; RaisePropertyChanged(() => NoVisitedHeightRequest); } }
        public double MostSoldHeightRequest { get => mostSoldHeightRequest; set { mostSoldHeightRequest = value; RaisePropertyChanged(() => MostSoldHeightRequest); } }
        public double NoSoldHeightRequest { get => noSoldHeightRequest; set { noSoldHeightRequest = value; RaisePropertyChanged(() => NoSoldHeightRequest); } }

        /// <summary>
        /// 初始化
        /// </summary>
        public override async void InitializeAsync()
        {
            IsBusy = true;
            try
            {
                // Only the most-visited constant is used as the key prefix. It differs from the
                // prefix used on the single-list pages, so this page passes its own cache key even
                // when the selections are the same. The expiry passed is 30 * 4 = 120 minutes from
                // now.
                var transaction = await CacheHelper.GetOrSetAsync<EbayMarketingGetEntity<EbayListingMarketingEntity>>
                    ($"{MostVisitedCollectionSqliteKeyValueTableKey}{GetBaseKey()}", async () =>
                    {
                        // The request is rebuilt from AppPreferences here rather than taken from
                        // the key step, so both read the selections at the time each call runs.
                        var result = await OnLineAnalysisService.GetEbayListingMarketingCount(GetBaseParam());
                        return CheckResultData(result);
                    }, DateTime.Now.AddMinutes(30 * 4));
                // All four lists are emptied before the null check, so a missing result leaves
                // every list empty. An exception during the fetch skips this step, and the earlier
                // items remain.
                MostVisitedCollection.Clear();
                NoVisitedCollection.Clear();
                MostSoldCollection.Clear();
                NoSoldCollection.Clear();
                // Unlike the single-list pages, there is no per-list emptiness check, so any
                // non-null result sets HasData even if all four lists inside it are empty.
                if (null == transaction)
                {
                    LoadStatus = LoadMoreStatus.StausNodata;
                    NoData = true;
                    HasData = false;
                    return;
                }

                // NoData and HasData are set as opposites in both the null branch and this branch.
                NoData = false;
                HasData = true;
                transaction.MostVisited.ForEach(item => { MostVisitedCollection.Add(item); });
                transaction.NoVisited.ForEach(item => { NoVisitedCollection.Add(item); });
                transaction.MostSold.ForEach(item => { MostSoldCollection.Add(item); });
                transaction.NoSold.ForEach(item => { NoSoldCollection.Add(item); });
                // Each height is one more than the item count, times 45: 4 items give (4 + 1) * 45
                // = 225, and an empty list still gets 45.
                MostVisitedHeightRequest = (MostVisitedCollection.Count + 1) * 45;
                NoVisitedHeightRequest = (NoVisitedCollection.Count + 1) * 45;
                MostSoldHeightRequest = (MostSoldCollection.Count + 1) * 45;
                NoSoldHeightRequest = (NoSoldCollection.Count + 1) * 45;
                LoadStatus = LoadMoreStatus.StausDefault;
                return;
            }
            catch (Exception ex)
            {
                // NoData and HasData keep their earlier values here. LoadStatus is set to
                // StausError, as on the single-list pages.
                LoggerHelper.Current.Error(ex.ToString());
                LoadStatus = LoadMoreStatus.StausError;
                return;
            }
            finally
            {
                // Runs after every path, including the early returns and the catch, so IsBusy
                // stays true for half a second more after each load.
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
                // A null selection list leaves its field at the default, so the request and the
                // cache key both carry that default.
                if (AppPreferences.CurrentSelectedEbayUserList != null)
                    param.EbayUserKeys = AppPreferences.CurrentSelectedEbayUserList.Select(s => s.EbayUserKey).ToList();
                if (AppPreferences.CurrentSelectedEbaySiteList != null)
                    param.EbaySites = AppPreferences.CurrentSelectedEbaySiteList.Select(s => s.EbaySiteID).ToList();
                param.MsCCode = AppPreferences.CurrentSelectedCurrency;
                return param;
            }
            catch (Exception ex)
            {
                // Returns the parameter as filled before the failure, and the cache key is then
                // hashed from that partial object.
                LoggerHelper.Current.Error(ex.ToString());
                return param;
            }
        }

        /// <summary>
        /// 基础参数KEY
        /// </summary>
        public string GetBaseKey()
        {
            // Identical selections give identical JSON and therefore the same hash. Lists
            // serialize in order, so sites [A, B] and [B, A] give different keys.
            var baseKey = EncryptHelper.GetMD5(Newtonsoft.Json.JsonConvert.SerializeObject(GetBaseParam()));
            return baseKey;
        }

        /// <summary>
        /// Every read builds a new Command around InitializeAsync, and executing it repeats the
        /// full load, including the cache lookup.
        /// </summary>
        public ICommand RefreshCommand => new Command(InitializeAsync);
    }
}
