/*
 * Loads the eBay listings that have not sold for the currently selected accounts, sites and
 * currency, and exposes them as a bindable collection. InitializeAsync builds the request with
 * GetBaseParam and caches the response under a key from GetBaseKey, which hashes those same
 * parameters. It then fills NoSoldCollection and sets LoadStatus to describe the outcome.
 * RefreshCommand runs the same load again, going through the same cache key.
 */
using PelvaLia.Helpers;
using PelvaLia.ParamModels.Analysis;
using PelvaLia.Services.Analysis;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;
using PelvaLia.Models;

namespace PelvaLia.ViewModels.Listing.ListingMarketing
{
    public class ListingMarketingLessSoldViewModel : BaseViewModel
    {
        const string ListingMarketingCacheKey = "PelvaLia.ViewModels.Listing.ListingMarketing";

        private ObservableCollection<EbayListingMarketingEntity> noSoldCollection = new ObservableCollection<EbayListingMarketingEntity>();

        public ObservableCollection<EbayListingMarketingEntity> NoSoldCollection
        {
            get { return noSoldCollection; }
            set
            {
                noSoldCollection = value;
                RaisePropertyChanged(() => NoSoldCollection);
            }
        }

        /// <summary>
        /// Height value bound by the view; it starts at 250, and nothing in this class changes it.
        /// </summary>
        double noSoldHeightRequest = 250;

        public double NoSoldHeightRequest
        {
            get { return noSoldHeightRequest; }
            set
            {
                noSoldHeightRequest = value;
                RaisePropertyChanged(() => NoSoldHeightRequest);
            }
        }

        public ListingMarketingLessSoldViewModel()
        { }

        public override async void InitializeAsync()
        {
            // On iOS without the Pro purchase, the load stops here with a no-permission status,
            // before IsBusy is set or any request is made.
            if (!AppPreferences.ProHasBeenPurchased && Device.RuntimePlatform == "iOS")
            {
                LoadStatus = LoadMoreStatus.StausNoPermission;
                return;
            }
            IsBusy = true;

            try
            {
                // The key appends an MD5 of the serialized parameters, so each combination of
                // selected users, sites and currency has its own cache entry, stored with a
                // 120-minute expiry; the lambda produces the value for that entry.
                var result = await CacheHelper.GetOrSetAsync(ListingMarketingCacheKey + GetBaseKey(), async () =>
                {
                    var data = await OnLineAnalysisService.GetEbayListingMarketingCount(GetBaseParam());
                    return CheckResultData(data);
                }, DateTime.Now.AddMinutes(120));

                // The list is cleared before the result checks, so a null result or an empty
                // NoSold list leaves it empty with a no-data status.
                NoSoldCollection.Clear();
                if (result == null)
                {
                    LoadStatus = LoadMoreStatus.StausNodata;
                    return;
                }
                if (result.NoSold.IsNoData())
                {
                    LoadStatus = LoadMoreStatus.StausNodata;
                    return;
                }
                result.NoSold.ForEach(item =>
                {
                    NoSoldCollection.Add(item);
                });
                LoadStatus = LoadMoreStatus.StausDefault;
            }
            catch (Exception e)
            {
                LoadStatus = LoadMoreStatus.StausError;
                LoggerHelper.Current.Error(e.ToString());
            }
            finally
            {
                // Runs whatever the outcome, keeping IsBusy true for an extra 500 ms after the
                // load finishes.
                await Task.Delay(500);
                IsBusy = false;
            }
        }

        /// <summary>
        /// 獲取請求基本參數
        /// </summary>
        /// <returns></returns>
        public EbayMarketingGetParam GetBaseParam()
        {
            var getParam = new EbayMarketingGetParam();
            try
            {
                // Each filter is filled only when its preference list is non-null; otherwise the
                // field keeps its default. If reading the preferences throws, the error is logged
                // and the partly filled parameter is still returned.
                if (AppPreferences.CurrentSelectedEbayUserList != null)
                {
                    getParam.EbayUserKeys = AppPreferences.CurrentSelectedEbayUserList.Select(s => s.EbayUserKey).ToList();
                }
                if (AppPreferences.CurrentSelectedEbaySiteList != null)
                {
                    getParam.EbaySites = AppPreferences.CurrentSelectedEbaySiteList.Select(s => s.EbaySiteID).ToList();
                }
                getParam.MsCCode = AppPreferences.CurrentSelectedCurrency;
                return getParam;
            }
            catch (Exception e)
            {
                LoggerHelper.Current.Error(e.ToString());
                return getParam;
            }
        }

        /// <summary>
        /// 獲取基本緩存 key
        /// </summary>
        /// <returns></returns>
        public string GetBaseKey()
        {
            // Because this serializes a freshly built parameter, repeated calls with unchanged
            // selections give the same hash, which keeps the cache key stable.
            return EncryptHelper.GetMD5(Newtonsoft.Json.JsonConvert.SerializeObject(GetBaseParam()));
        }

        /// <summary>
        /// A new Command is created each time this property is read.
        /// </summary>
        public ICommand RefreshCommand => new Command(InitializeAsync);
    }
}
