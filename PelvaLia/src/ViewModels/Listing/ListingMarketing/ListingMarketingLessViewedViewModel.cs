/*
 * Loads eBay listing marketing counts for the currently selected accounts, sites and currency, and
 * shows the listings that were never visited. InitializeAsync builds a filter through GetBaseParam
 * and fetches the result through CacheHelper. The cache key is an MD5 hash of that filter's JSON,
 * so each distinct selection gets its own entry. The NoVisited items are copied into the bound
 * collection, and LoadStatus and IsBusy are updated. RefreshCommand runs the same load again.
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
using Xamarin.Forms;

namespace PelvaLia.ViewModels.Listing.ListingMarketing
{
    public class ListingMarketingLessViewedViewModel : BaseViewModel
    {
        /// <summary>
        /// Prefix that is joined with GetBaseKey's hash to form the per-selection cache key.
        /// </summary>
        const string ListingMarketingCacheKey = "PelvaLia.ViewModels.Listing.ListingMarketing";

        private ObservableCollection<EbayListingMarketingEntity> noVisitedCollection = new ObservableCollection<EbayListingMarketingEntity>();
        /// <summary>
        /// Starting height for the list; no code in this class assigns it afterwards.
        /// </summary>
        private double noVisitedHeightRequest = 250;

        public ObservableCollection<EbayListingMarketingEntity> NoVisitedCollection
        {
            get => noVisitedCollection;
            set
            {
                noVisitedCollection = value;
                RaisePropertyChanged(() => NoVisitedCollection);
            }
        }

        public double NoVisitedHeightRequest
        {
            get => noVisitedHeightRequest;
            set
            {
                noVisitedHeightRequest = value;
                RaisePropertyChanged(() => NoVisitedHeightRequest);
            }
        }

        /// <summary>
        /// Declared async void so it can be passed directly as the Command action, which is why
        /// every exception is caught inside rather than left to a caller.
        /// </summary>
        public override async void InitializeAsync()
        {
            IsBusy = true;
            try
            {
                // The lambda supplies the value for this key by calling the service and passing
                // the response through CheckResultData; the expiry handed over is two hours from
                // now.
                var result = await CacheHelper.GetOrSetAsync(ListingMarketingCacheKey + GetBaseKey(), async () =>
                {
                    var res = await OnLineAnalysisService.GetEbayListingMarketingCount(GetBaseParam());
                    return CheckResultData(res);
                }, DateTime.Now.AddMinutes(120), false);

                // Cleared before the empty checks so that a refresh yielding no data leaves the
                // list empty instead of showing the previous items.
                NoVisitedCollection.Clear();
                if (result == null)
                {
                    LoadStatus = LoadMoreStatus.StausNodata;
                    return;
                }
                if (result.NoVisited.IsNoData())
                {
                    LoadStatus = LoadMoreStatus.StausNodata;
                    return;
                }
                result.NoVisited.ForEach(item => { NoVisitedCollection.Add(item); });
                LoadStatus = LoadMoreStatus.StausDefault;

            }
            catch (Exception ex)
            {
                LoadStatus = LoadMoreStatus.StausError;
                LoggerHelper.Current.Error(ex.ToString());
            }
            finally
            {
                // Keeps IsBusy true for another 500 ms after success, no data or an error.
                await Task.Delay(500);
                IsBusy = false;
            }
        }

        /// <summary>
        /// When a selection list is null, the matching filter field keeps EbayMarketingGetParam's
        /// default. If an exception occurs, the partly filled param is still returned.
        /// </summary>
        public EbayMarketingGetParam GetBaseParam()
        {
            var param = new EbayMarketingGetParam();
            try
            {
                if (AppPreferences.CurrentSelectedEbayUserList != null)
                {
                    param.EbayUserKeys = AppPreferences.CurrentSelectedEbayUserList.Select(s => s.EbayUserKey).ToList();
                }
                if (AppPreferences.CurrentSelectedEbaySiteList != null)
                {
                    param.EbaySites = AppPreferences.CurrentSelectedEbaySiteList.Select(s => s.EbaySiteID).ToList();
                }
                param.MsCCode = AppPreferences.CurrentSelectedCurrency;
                return param;
            }
            catch (Exception ex)
            {
                LoggerHelper.Current.Error(ex.ToString());
                return param;
            }
        }

        public string GetBaseKey()
        {
            // Identical selections serialize to identical JSON and hash to the same key. The same
            // accounts picked in a different order give a different key, because Select keeps list
            // order.
            return EncryptHelper.GetMD5(Newtonsoft.Json.JsonConvert.SerializeObject(GetBaseParam()));
        }

        public ICommand RefreshCommand
        {
            get
            {
                // Each read of the property creates a new Command.
                return new Command(InitializeAsync);
            }
        }
    }
}
