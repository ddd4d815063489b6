/*
 * Loads the never-sold SKU list for the eBay users, sites and currency chosen in app preferences
 * and exposes it for binding. InitializeAsync builds a cache key with GetBaseKey from
 * GetBaseParam. It then asks CacheHelper for the cached result or calls the analysis service, and
 * sets the NoPermission, NoData and HasData flags before filling NoSoldCollection. RefreshCommand
 * reruns the same load.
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
    public class SKUMarketingLessSoldViewModel : BaseViewModel
    {
        const string MostVisitedCollectionSqliteKeyValueTableKey = "PelvaLia.ViewModels.Analysis.SKU.SKUMarketing";

        private ObservableCollection<EbaySKUMarketingEntity> noSoldCollection = new ObservableCollection<EbaySKUMarketingEntity>();
        private double noSoldHeightRequest = 250d;

        public ObservableCollection<EbaySKUMarketingEntity> NoSoldCollection
        {
            get { return noSoldCollection; }
            set
            {
                noSoldCollection = value;
                RaisePropertyChanged(() => NoSoldCollection);
            }
        }

        public double NoSoldHeightRequest
        {
            get { return noSoldHeightRequest; }
            set
            {
                noSoldHeightRequest = value;
                RaisePropertyChanged(() => NoSoldHeightRequest);
            }
        }

        public override async void InitializeAsync()
        {
            // On iOS without the Pro purchase the load stops here with only the permission state
            // shown, and IsBusy is never raised.
            if (!AppPreferences.ProHasBeenPurchased && Xamarin.Forms.Device.RuntimePlatform == "iOS")
            {
                NoPermission = true;
                NoData = false;
                HasData = false;
                return;
            }
            IsBusy = true;
            try
            {
                // The key is the constant prefix plus an MD5 of the serialized parameters, so
                // changing the selected users, sites or currency gives a separate entry. The
                // result is kept until 120 minutes from now. SKUMarketingLessViewedViewModel uses
                // the same prefix and parameters, so both read one shared entry.
                var result = await CacheHelper.GetOrSetAsync(MostVisitedCollectionSqliteKeyValueTableKey + GetBaseKey(), async () =>
                {
                    var apiResult = await OnLineAnalysisService.GetEbayListingSKUMarketingCount(GetBaseParam());
                    return CheckResultData(apiResult);
                }, DateTime.Now.AddMinutes(120), false);

                // A null result, whether cached or returned by CheckResultData, switches the page
                // to its no-data state.
                if (result == null)
                {
                    LoadStatus = LoadMoreStatus.StausNodata;
                    NoData = true;
                    HasData = false;
                    NoPermission = false;
                    return;
                }

                NoData = false;
                HasData = true;
                NoPermission = false;
                // Items are cleared and re-added into the existing instance, so bound views get
                // per-item change events, not a property change.
                NoSoldCollection.Clear();

                foreach (var item in result.NoSold)
                {
                    NoSoldCollection.Add(item);
                }
                LoadStatus = LoadMoreStatus.StausDefault;

            }
            catch (Exception ex)
            {
                // Errors are only logged, and the flags and collection keep whatever state they
                // had before.
                LoggerHelper.Current.Error(ex.ToString());
                return;
            }
            finally
            {
                // This runs on every path out of the try, including the early null return, and
                // holds IsBusy true for another 500 ms.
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
                // A null selection leaves the matching parameter field as the constructor set it.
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
                // A failure while reading preferences still returns the partly filled parameter,
                // so the load goes on with it.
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
                // A new Command is built on each read, and each execution starts a fresh
                // InitializeAsync.
                return new Xamarin.Forms.Command(InitializeAsync);
            }
        }
    }
}
