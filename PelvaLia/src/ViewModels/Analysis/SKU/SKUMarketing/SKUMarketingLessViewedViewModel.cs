/*
 * Loads the never-visited SKU list for the eBay users, sites and currency chosen in app
 * preferences and exposes it for binding. InitializeAsync builds a cache key with GetBaseKey from
 * GetBaseParam. It then reads the cached result or calls the analysis service, and replaces
 * NoVisitedCollection with the new items. Unlike the less-sold view model it has no iOS purchase
 * check. RefreshCommand reruns the load.
 */
using PelvaLia.Helpers;
using PelvaLia.Models;
using PelvaLia.ParamModels.Analysis;
using PelvaLia.Services.Analysis;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;

namespace PelvaLia.ViewModels.Analysis.SKU.SKUMarketing
{
    public class SKUMarketingLessViewedViewModel : BaseViewModel
    {
        const string MostVisitedCollectionSqliteKeyValueTableKey = "PelvaLia.ViewModels.Analysis.SKU.SKUMarketing";

        private ObservableCollection<EbaySKUMarketingEntity> noVisitedCollection = new ObservableCollection<EbaySKUMarketingEntity>();
        private double noVisitedHeightRequest = 250d;

        public ObservableCollection<EbaySKUMarketingEntity> NoVisitedCollection
        {
            get { return noVisitedCollection; }
            set
            {
                noVisitedCollection = value;
                RaisePropertyChanged(() => NoVisitedCollection);
            }
        }


        public double NoVisitedHeightRequest
        {
            get { return noVisitedHeightRequest; }
            set
            {
                noVisitedHeightRequest = value;
                RaisePropertyChanged(() => NoVisitedHeightRequest);
            }
        }

        public override async void InitializeAsync()
        {
            IsBusy = true;
            try
            {
                // Prefix and parameters match SKUMarketingLessSoldViewModel, so both share one
                // cache entry. Any change in selected users, sites or currency gives a new MD5 and
                // thus a new entry, which is kept for 120 minutes.
                var result = await CacheHelper.GetOrSetAsync(MostVisitedCollectionSqliteKeyValueTableKey + GetBaseKey(), async () =>
                {
                    var apiResult = await OnLineAnalysisService.GetEbayListingSKUMarketingCount(GetBaseParam());
                    return CheckResultData(apiResult);
                }, DateTime.Now.AddMinutes(120), false);


                // A null result shows the no-data state, and NoPermission is left as it was.
                if (result == null)
                {
                    LoadStatus = LoadMoreStatus.StausNodata;
                    NoData = true;
                    HasData = false;
                    return;
                }

                NoData = false;
                HasData = true;
                // The old instance is emptied first so views still bound to it clear. The filled
                // replacement is then assigned through the setter, which raises a single property
                // change.
                NoVisitedCollection.Clear();
                var tempData = new ObservableCollection<EbaySKUMarketingEntity>();
                foreach (var item in result.NoVisited)
                {
                    tempData.Add(item);
                }
                NoVisitedCollection = tempData;
                LoadStatus = LoadMoreStatus.StausDefault;

            }
            catch (Exception ex)
            {
                // Errors are only logged, and the flags and collection keep their earlier state.
                LoggerHelper.Current.Error(ex.ToString());
                return;
            }
            finally
            {
                // This runs after success, the null return and errors alike, keeping IsBusy true
                // for 500 ms more.
                await Task.Delay(500);
                IsBusy = false;
            }
        }

        public EbayMarketingGetParam GetBaseParam()
        {
            var result = new EbayMarketingGetParam();
            try
            {
                #region 选用户
                // A null selection leaves that parameter field as the constructor set it.
                if (AppPreferences.CurrentSelectedEbayUserList != null)
                {
                    result.EbayUserKeys = AppPreferences.CurrentSelectedEbayUserList.Select(s => s.EbayUserKey).ToList();
                }

                #endregion


                #region 选站点
                if (AppPreferences.CurrentSelectedEbaySiteList != null)
                {
                    result.EbaySites = AppPreferences.CurrentSelectedEbaySiteList.Select(s => s.EbaySiteID).ToList();
                }

                #endregion
                result.MsCCode = AppPreferences.CurrentSelectedCurrency;
                return result;
            }
            catch (Exception ex)
            {
                // A failure while reading preferences still returns the partly filled parameter.
                LoggerHelper.Current.Error(ex.ToString());
                return result;
            }
        }

        public string GetBaseKey()
        {
            return EncryptHelper.GetMD5(Newtonsoft.Json.JsonConvert.SerializeObject(GetBaseParam()));
        }

        public System.Windows.Input.ICommand RefreshCommand
        {
            get
            {
                // Each read of RefreshCommand creates a new Command wrapping InitializeAsync.
                return new Xamarin.Forms.Command(InitializeAsync);
            }
        }
    }
}
