/*
 * Fills a bindable list with the most-visited entries of an eBay SKU marketing summary for the
 * accounts, sites and currency selected in app preferences. GetBaseParam builds the request, and
 * GetBaseKey serializes that request and hashes it with MD5. InitializeAsync joins the hash to a
 * fixed prefix and asks CacheHelper for the data, calling the online service only through the
 * factory it supplies. The prefix and request are the same as in SKUMarketingMostSoldViewModel, so
 * one cached response can serve both lists.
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

namespace PelvaLia.ViewModels.Analysis.SKU.SKUMarketing
{
    public class SKUMarketingMostViewedViewModel : BaseViewModel
    {
        /// <summary>
        /// This string is identical to the most-sold view model's key, which lets the two lists
        /// share a cache entry for the same selection.
        /// </summary>
        private const string MostVisitedCollectionSqliteKeyValueTableKey = "PelvaLia.ViewModels.Analysis.SKU.SKUMarketing";

        /// <summary>
        /// SKUMarketing所有SKU集合
        /// </summary>
        private ObservableCollection<EbaySKUMarketingEntity> mostVisitedCollection = new ObservableCollection<EbaySKUMarketingEntity>();
        public ObservableCollection<EbaySKUMarketingEntity> MostVisitedCollection
        {
            get
            {
                return mostVisitedCollection;
            }
            set
            {
                mostVisitedCollection = value;
                RaisePropertyChanged(() => MostVisitedCollection);
            }
        }
 
        private double mostVisitedHeightRequest = 250;
        public double MostVisitedHeightRequest
        {
            get
            {
                return mostVisitedHeightRequest;
            }
            set
            {
                mostVisitedHeightRequest = value;
                RaisePropertyChanged(() => MostVisitedHeightRequest);
            }
        }

        public override async void InitializeAsync()
        {
            try
            {
                IsBusy = true;

                // GetBaseParam runs once here for the key and again inside the factory, and each
                // run reads the preferences as they are at that moment.
                var dataInfo = await CacheHelper.GetOrSetAsync(MostVisitedCollectionSqliteKeyValueTableKey + GetBaseKey(),async () =>
                {
                    var result = await OnLineAnalysisService.GetEbayListingSKUMarketingCount(GetBaseParam());
                    return CheckResultData(result);

                }, DateTime.Now.AddMinutes(120),false);
  
                // A null result sets the no-data flags and returns before the collection is
                // touched, so earlier items remain.
                if (dataInfo == null)
                {
                    LoadStatus = LoadMoreStatus.StausNodata;
                    this.NoData = true;
                    this.HasData = false;
                    return;
                }
                this.NoData = false;
                this.HasData = true;

                // Clear followed by Add keeps the bound instance and raises collection change
                // events instead of the property setter's notice.
                MostVisitedCollection.Clear();
                foreach (var item in dataInfo.MostVisited)
                {
                    MostVisitedCollection.Add(item);
                }
                LoadStatus = LoadMoreStatus.StausDefault;
            }
            catch (Exception ex)
            {
                LoggerHelper.Current.Error(ex.ToString());
            }
            finally
            {
                // The half-second delay runs in finally, so the busy state lasts a little past
                // every outcome, including a logged exception.
                await Task.Delay(500);
                IsBusy = false;
            }
        }

        /// <summary>
        /// Each list is projected to its key or site ID, and the currency is copied as is. If any
        /// step throws, the error is logged and the param is returned with whatever was set so far.
        /// </summary>
        public EbayMarketingGetParam GetBaseParam()
        {
            var param = new EbayMarketingGetParam();
            try
            {
                //帐号
                if (AppPreferences.CurrentSelectedEbayUserList != null)
                {
                    param.EbayUserKeys = AppPreferences.CurrentSelectedEbayUserList.Select(s => s.EbayUserKey).ToList();
                }
                //siteID
                if (AppPreferences.CurrentSelectedEbaySiteList != null)
                {
                    param.EbaySites = AppPreferences.CurrentSelectedEbaySiteList.Select(s => s.EbaySiteID).ToList();
                }
                //货币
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
            // The key is the MD5 of the request's JSON, so any change in users, sites or currency
            // gives a different key.
            return EncryptHelper.GetMD5(Newtonsoft.Json.JsonConvert.SerializeObject(GetBaseParam()));
        }

 
        /// <summary>
        /// The property body runs on every read, so each access yields a fresh Command around
        /// InitializeAsync.
        /// </summary>
        public ICommand RefreshCommand => new Command(InitializeAsync);
    }
}
