/*
 * Drives a dashboard screen that loads four sets of figures: time counts, new and ended listing
 * counts, order counts with growth rates, and listing counts per site. Each set comes through
 * CacheHelper.GetOrSetAsync under a key made of a base constant plus GetParamKey, with a two-hour
 * expiry. InitializeAsync runs the four loaders one after another while IsBusy is set, then calls
 * CacheDataService.CacheAllData. Each loader clears its bound collection, refills it with
 * localized labels, and for the table sections sets a height request from the row count. All
 * loaders write the shared LoadStatus, so the last one that reaches a status assignment decides
 * it.
 */
using System;
using System.Windows.Input;
using PelvaLia.Helpers;
using PelvaLia.Models;
using Xamarin.Forms;

namespace PelvaLia.ViewModels
{
    using PelvaLia.Services;
    using PelvaLia.Services.Analysis;
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Threading.Tasks;

    public class DashboardViewModel : BaseViewModel
    {
        /// <summary>
        /// Cache key prefix for the time-count data; GetParamKey is appended so each selection of
        /// eBay user keys and currency gets its own entry.
        /// </summary>
        const string TimeCountBaseCacheKey = "Dashboard." + nameof(DashboardViewModel) + "." + nameof(TimeCountEntityCollection);

        /// <summary>
        /// Prefix for the whole listing result, which holds both the new list and the end list, not
        /// just the ended listings its name refers to.
        /// </summary>
        const string EbayListingDataBaseCacheKey = "Dashboard." + nameof(DashboardViewModel) + "." + nameof(EndEbayListingDashboardCountEntityCollection);

        const string EbayOrderDataBaseCacheKey = "Dashboard." + nameof(DashboardViewModel) + "." + nameof(EbayOrderDashboardCountEntityCollection);

        const string EbayListingDashboardEbaySiteCountBaseCacheKey = "Dashboard." + nameof(DashboardViewModel) + "." + nameof(EbayListingDashboardEbaySiteCountEntityCollection);
        /// <summary>
        /// The loaders fill this collection in place with Clear and Add; the setter only notifies
        /// bindings when the whole collection is replaced.
        /// </summary>
        public ObservableCollection<TimeCountEntity> TimeCountEntityCollection
        {
            get { return timeCountEntityCollection; }
            set
            {
                timeCountEntityCollection = value;
                RaisePropertyChanged(() => TimeCountEntityCollection);
            }
        }

        public ObservableCollection<MobileNearlyThreeDaysTableCountEntity> NewEbayListingDashboardCountEntityCollection
        {
            get { return newEbayListingDashboardCountEntityCollection; }
            set
            {
                newEbayListingDashboardCountEntityCollection = value;
                RaisePropertyChanged(() => NewEbayListingDashboardCountEntityCollection);
            }
        }

        public ObservableCollection<MobileNearlyThreeDaysTableCountEntity> EndEbayListingDashboardCountEntityCollection
        {
            get { return endEbayListingDashboardCountEntityCollection; }
            set
            {
                endEbayListingDashboardCountEntityCollection = value;
                RaisePropertyChanged(() => EndEbayListingDashboardCountEntityCollection);
            }
        }


        public ObservableCollection<MobileNearlyThreeDaysGrowthRateTableCountEntity> EbayOrderDashboardCountEntityCollection
        {

            get { return ebayOrderDashboardCountEntityCollection; }
            set
            {
                ebayOrderDashboardCountEntityCollection = value;
                RaisePropertyChanged(() => EbayOrderDashboardCountEntityCollection);
            }
        }

        public ObservableCollection<EbayListingDashboardEbaySiteCountEntity> EbayListingDashboardEbaySiteCountEntityCollection
        {
            get { return ebayListingDashboardEbaySiteCountEntityCollection; }
            set
            {
                ebayListingDashboardEbaySiteCountEntityCollection = value;
                RaisePropertyChanged(() => EbayListingDashboardEbaySiteCountEntityCollection);
            }
        }

        /// <summary>
        /// Bound height for the per-site table; the per-site loader sets it to 250 when the list is
        /// empty, or 45 per row plus one extra 45 otherwise.
        /// </summary>
        public double DashboardEbaySiteCountHeightRequest
        {
            get
            {
                return dashboardEbaySiteCountHeightRequest;
            }

            set
            {
                dashboardEbaySiteCountHeightRequest = value;
                RaisePropertyChanged(() => DashboardEbaySiteCountHeightRequest);
            }
        }


        public double NewEbayListingDashboardCountHeightRequest
        {
            get
            {
                return newEbayListingDashboardCountHeightRequest;
            }

            set
            {
                newEbayListingDashboardCountHeightRequest = value;
                RaisePropertyChanged(() => NewEbayListingDashboardCountHeightRequest);
            }
        }

        public double EndEbayListingDashboardCountHeightRequest
        {
            get
            {
                return endEbayListingDashboardCountHeightRequest;
            }

            set
            {
                endEbayListingDashboardCountHeightRequest = value;
                RaisePropertyChanged(() => EndEbayListingDashboardCountHeightRequest);
            }
        }

        public double EbayOrderDashboardCountHeightRequest
        {
            get
            {
                return ebayOrderDashboardCountHeightRequest;
            }

            set
            {
                ebayOrderDashboardCountHeightRequest = value;
                RaisePropertyChanged(() => EbayOrderDashboardCountHeightRequest);
            }
        }

        private ObservableCollection<TimeCountEntity> timeCountEntityCollection = new ObservableCollection<TimeCountEntity>();

        private ObservableCollection<MobileNearlyThreeDaysTableCountEntity> newEbayListingDashboardCountEntityCollection = new ObservableCollection<MobileNearlyThreeDaysTableCountEntity>();

        private ObservableCollection<MobileNearlyThreeDaysTableCountEntity> endEbayListingDashboardCountEntityCollection = new ObservableCollection<MobileNearlyThreeDaysTableCountEntity>();

        private ObservableCollection<MobileNearlyThreeDaysGrowthRateTableCountEntity> ebayOrderDashboardCountEntityCollection = new ObservableCollection<MobileNearlyThreeDaysGrowthRateTableCountEntity>();

        private ObservableCollection<EbayListingDashboardEbaySiteCountEntity> ebayListingDashboardEbaySiteCountEntityCollection = new ObservableCollection<EbayListingDashboardEbaySiteCountEntity>();

        /// <summary>
        /// Starts at 200, but an empty load sets 250; a null result leaves it unchanged.
        /// </summary>
        double dashboardEbaySiteCountHeightRequest = 200;

        double newEbayListingDashboardCountHeightRequest = 250;

        double endEbayListingDashboardCountHeightRequest = 250;

        double ebayOrderDashboardCountHeightRequest = 250;

        public DashboardViewModel() { }
        /// <summary>
        /// The method is async void, so callers cannot await it. Each loader catches and logs its
        /// own exceptions, so a failing call does not stop the later loaders. The order matters
        /// only for LoadStatus, which ends with the value from the last loader that sets it.
        /// </summary>
        public override async void InitializeAsync()
        {
            base.InitializeAsync();
            IsBusy = true;
            await GetTimeCountDataAsync();
            await GetEbayListingDataAsync();
            await GetEbaySalesOrderDashboardCountAsync();
            await GetEbayListingDashboardCountDataAsync();
            // Keeps IsBusy set for half a second more after the last load finishes.
            await Task.Delay(500);
            this.IsBusy = false;
            // Runs only after every loader has finished, so it sees the entries those loaders just
            // stored.
            CacheDataService.CacheAllData();
        }


        /// <summary>
        /// 获取时间。
        /// </summary>
        /// <returns>The time count data async.</returns>
        public async Task GetTimeCountDataAsync()
        {
            try
            {
                // Unlike the other loaders, this one empties its collection before the fetch, so
                // the list stays empty while the request is pending.
                this.TimeCountEntityCollection.Clear();

                // This request carries only the selected user keys. Because the cache key also
                // includes the currency, changing the currency creates a separate entry even
                // though this data does not depend on it.
                var param = new PelvaLia.ParamModels.Analysis.DashboadParam();
                param.EbayUserKeys = this.CurrentSelectedEbayMsgKeyList;
                // The factory runs only when GetOrSetAsync needs a fresh value. Its result passes
                // through CheckResultData first. The expiry is an absolute time two hours from
                // now.
                var timeCountEntityCollectionData = await CacheHelper.GetOrSetAsync(TimeCountBaseCacheKey + GetParamKey(),
                                                                                    async () =>
                                                                                    {
                                                                                        var returndata = await VisitAnalysisService.GetTimeCountAsync(param);
                                                                                        return CheckResultData(returndata);
                                                                                    }, DateTime.Now.AddMinutes(120), false);

                // A null result marks the section as having no data and returns with the
                // collection already cleared.
                if (timeCountEntityCollectionData == null)
                {
                    this.LoadStatus = LoadMoreStatus.StausNodata;
                    return;
                }
                foreach (var item in timeCountEntityCollectionData)
                {
                    this.TimeCountEntityCollection.Add(item);
                }
                this.LoadStatus = LoadMoreStatus.StausDefault;
            }
            catch (Exception ex)
            {
                LoggerHelper.Current.Error(ex.ToString());
            }
        }

        /// <summary>
        /// 刊登数据
        /// </summary>
        /// <returns>The ebay listing data async.</returns>
        public async Task GetEbayListingDataAsync()
        {
            try
            {
                // Time zone and current time are sent to the service, but GetParamKey leaves them
                // out of the cache key. Within the two-hour expiry, a stored result is reused even
                // though NowTime has moved on.
                var param = new PelvaLia.ParamModels.Analysis.DashboadCCodeParam();
                param.EbayUserKeys = this.CurrentSelectedEbayMsgKeyList;
                param.CCode = AppPreferences.CurrentSelectedCurrency;
                param.TimeZone = UserInfoPreferences.TimeZone;
                param.NowTime = DateTime.Now;

                MobileEbayListingDashboardCountEntityList results =
                    await CacheHelper.GetOrSetAsync(EbayListingDataBaseCacheKey + GetParamKey(),
                                                    async () =>
                                                    {
                                                        var returndata = await ListingAnalysisService.GetEbayListingDashboardCount(param);
                                                        return CheckResultData(returndata);
                                                    }, DateTime.Now.AddMinutes(120), false);
                this.NewEbayListingDashboardCountEntityCollection.Clear();
                this.EndEbayListingDashboardCountEntityCollection.Clear();
                // Both lists are cleared before this check, so a null result leaves both sections
                // empty and keeps their previous height requests.
                if (results == null)
                {
                    this.LoadStatus = LoadMoreStatus.StausNodata;
                    return;
                }
                foreach (var item in results.NewList)
                {
                    // Labels for the new list. A "Fee" row named "Total" becomes the localized
                    // "Fee" text followed by the localized "Total" text. Any other "Fee" row uses
                    // its own Name unlocalized. A row with a null group is labelled with its
                    // localized Name. All other rows get their localized group name.
                    if (item.BigGroupName == "Fee")
                    {
                        if (item.Name == "Total")
                        {
                            item.BigGroupName = LocalResources[item.BigGroupName] + LocalResources["Total"];
                        }
                        else
                        {
                            item.BigGroupName = item.Name;
                        }
                    }
                    else if (item.BigGroupName == null) {
                        item.BigGroupName = LocalResources[item.Name];
                    }
                    else
                    {
                        item.BigGroupName = LocalResources[item.BigGroupName];
                    }
                    this.NewEbayListingDashboardCountEntityCollection.Add(item);
                }
                // Height is 45 per row plus one extra 45; for example, 5 rows give (5 + 1) * 45 =
                // 270. An empty list falls back to 250.
                if (this.NewEbayListingDashboardCountEntityCollection.Count == 0)
                {
                    this.NewEbayListingDashboardCountHeightRequest = 250;
                }
                else
                {
                    this.NewEbayListingDashboardCountHeightRequest = (this.NewEbayListingDashboardCountEntityCollection.Count + 1) * 45;
                }
                // The end list uses different tests. A "Fee" row is treated as the total only when
                // its Name is null or empty. An empty group, not just a null one, falls back to
                // the localized Name. So a "Fee" row named "Total" here is labelled with the plain
                // Name "Total".
                foreach (var item in results.EndList)
                {
                    if (item.BigGroupName == "Fee")
                    {
                        if (string.IsNullOrEmpty(item.Name))
                        {
                            item.BigGroupName = LocalResources[item.BigGroupName] + LocalResources["Total"];
                        }
                        else
                        {
                            item.BigGroupName = item.Name;
                        }
                    }
                    else if (string.IsNullOrEmpty(item.BigGroupName))
                    {
                        item.BigGroupName = LocalResources[item.Name];
                    }
                    else
                    {
                        item.BigGroupName = LocalResources[item.BigGroupName];
                    }
                    this.EndEbayListingDashboardCountEntityCollection.Add(item);
                }
                if (this.EndEbayListingDashboardCountEntityCollection.Count == 0)
                {
                    this.EndEbayListingDashboardCountHeightRequest = 250;
                }
                else
                {
                    this.EndEbayListingDashboardCountHeightRequest = (this.EndEbayListingDashboardCountEntityCollection.Count + 1) * 45;
                }

                // Reached only when results is not null, even if both lists came back empty.
                this.LoadStatus = LoadMoreStatus.StausDefault;
            }
            catch (Exception ex)
            {
                LoggerHelper.Current.Error(ex.ToString());
            }
        }

        /// <summary>
        /// 订单数据
        /// </summary>
        /// <returns>The e bay sales order dashboard count async.</returns>
        public async Task GetEbaySalesOrderDashboardCountAsync()
        {
            try
            {
                // Builds the same parameters as the listing loader. Time zone and current time are
                // again not part of the cache key.
                var param = new PelvaLia.ParamModels.Analysis.DashboadCCodeParam();
                param.EbayUserKeys = this.CurrentSelectedEbayMsgKeyList;
                param.CCode = AppPreferences.CurrentSelectedCurrency;
                param.TimeZone = UserInfoPreferences.TimeZone;
                param.NowTime = DateTime.Now;
                var results = await CacheHelper.GetOrSetAsync(EbayOrderDataBaseCacheKey + GetParamKey(),
                                                                    async () =>
                                                                    {
                                                                        var returndata = await SalesOrderAnalysisService.GetEbaySalesOrderDashboardCount(param);
                                                                        return CheckResultData(returndata);
                                                                    }, DateTime.Now.AddMinutes(120), false);

                // Cleared after the fetch, so the old rows stay visible until the new result
                // arrives.
                this.EbayOrderDashboardCountEntityCollection.Clear();
                if (results == null)
                {
                    this.LoadStatus = LoadMoreStatus.StausNodata;
                    return;
                }
                foreach (var item in results)
                {
                    // Replaces each row's Name with its localized text before adding the row. The
                    // table height then follows the same 45-per-row rule as the listing sections.
                    item.Name = LocalResources[item.Name];
                    this.EbayOrderDashboardCountEntityCollection.Add(item);
                }
                if (this.EbayOrderDashboardCountEntityCollection.Count == 0)
                {
                    this.EbayOrderDashboardCountHeightRequest = 250;
                }
                else
                {
                    this.EbayOrderDashboardCountHeightRequest = (this.EbayOrderDashboardCountEntityCollection.Count + 1) * 45;
                }
                this.LoadStatus = LoadMoreStatus.StausDefault;
            }
            catch (Exception ex)
            {
                LoggerHelper.Current.Error(ex.ToString());
            }
        }

        public async Task GetEbayListingDashboardCountDataAsync()
        {
            try
            {
                // Like the time-count request, this sends only user keys, while the cache key
                // still includes the currency.
                var param = new PelvaLia.ParamModels.Analysis.DashboadParam();
                param.EbayUserKeys = this.CurrentSelectedEbayMsgKeyList;

                var results = await CacheHelper.GetOrSetAsync(EbayListingDashboardEbaySiteCountBaseCacheKey + GetParamKey(),
                                                              async () =>
                                                              {
                                                                  var returndata = await ListingAnalysisService.GetEbayListingDashboardEbaySiteCount(param);
                                                                  return CheckResultData(returndata);
                                                              }, DateTime.Now.AddMinutes(120), false);

                EbayListingDashboardEbaySiteCountEntityCollection.Clear();
                if (results == null)
                {
                    this.LoadStatus = LoadMoreStatus.StausNodata;
                    return;
                }

                // Site list used to turn each row's EbaySiteID into a display name.
                var AllEbaySite = ConstanceHelper.GetEbaySiteEntitys();

                foreach (var item in results)
                {
                    // Takes the first site with a matching ID. When there is none, the row keeps
                    // the EbaySite value it already had.
                    var curEbaySite = AllEbaySite.Where(w => w.EbaySiteID == item.EbaySiteID).FirstOrDefault();

                    item.EbaySite = curEbaySite != null ? curEbaySite.EbaySite : item.EbaySite;
                    this.EbayListingDashboardEbaySiteCountEntityCollection.Add(item);
                }
                // An empty list sets 250 here, not the initial 200 of the field.
                if (this.EbayListingDashboardEbaySiteCountEntityCollection.Count == 0)
                {
                    this.DashboardEbaySiteCountHeightRequest = 250;
                }
                else
                {
                    this.DashboardEbaySiteCountHeightRequest = (this.EbayListingDashboardEbaySiteCountEntityCollection.Count + 1) * 45;
                }
                // Like the other loaders, this overwrites any earlier StausNodata set during the
                // same InitializeAsync run.
                this.LoadStatus = LoadMoreStatus.StausDefault;

            }
            catch (Exception ex)
            {
                LoggerHelper.Current.Error(ex.ToString());
            }

        }

        /// <summary>
        /// 获取参数key
        /// </summary>
        /// <returns>The param key.</returns>
        public string GetParamKey()
        {
            // Only the user keys and currency are set; TimeZone and NowTime keep their defaults.
            // The same selection therefore always serializes to the same JSON and the same MD5
            // text, and any change to the key list or currency gives a different cache key.
            var param = new PelvaLia.ParamModels.Analysis.DashboadCCodeParam();
            param.EbayUserKeys = this.CurrentSelectedEbayMsgKeyList;
            param.CCode = AppPreferences.CurrentSelectedCurrency;
            return EncryptHelper.GetMD5(Newtonsoft.Json.JsonConvert.SerializeObject(param));
        }


        #region
        /// <summary>
        /// 刷新命令
        /// </summary>
        /// <value>The refresh command.</value>
        public ICommand RefreshCommand
        {
            // A new Command is created on each read. Running it repeats the whole InitializeAsync
            // sequence, including the busy flag and CacheAllData. The loaders call GetOrSetAsync
            // with the same keys and expiry, so a refresh within two hours may get cached data
            // rather than calling the services again.
            get { return new Command(InitializeAsync); }
        }
        #endregion
    }
}
