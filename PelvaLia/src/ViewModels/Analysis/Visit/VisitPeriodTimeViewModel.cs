/*
 * Loads visit-count statistics for an analysis screen: one time count list and four time-frame
 * lists covering the last ten days, the last thirty days, weeks from a helper date, and the last
 * twelve months. InitializeAsync awaits the loaders one after another. Each loader clears its
 * target collection, goes through CacheHelper under a base key plus an MD5 of the current
 * selections, fills the collection when the list is non-null, and writes the shared LoadStatus.
 * NoData and HasData are then set from the four time-frame collections.
 */
using PelvaLia.ParamModels.Analysis;
using PelvaLia.Helpers;
using PelvaLia.Models;
using PelvaLia.Services.Analysis;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;


namespace PelvaLia.ViewModels.Analysis.Visit
{
    public class VisitPeriodTimeViewModel : VisitBaseViewModel
    {
        /// <summary>
        /// Cache key prefixes, one per list. Each is joined with GetParamKey() so that different
        /// account, site, listing type or time zone selections use separate cache entries.
        /// </summary>
        private const string TimeCountBaseCacheKey = "PelvaLia.ViewModels.Analysis.Visit.TimeCountEntityCollection";
        private const string TenDateCountBaseCacheKey = "Analysis.Visit.VisitPeriodTimeViewModel.TenDateCountEntityCollection";
        private const string WeekCountBaseCacheKey = "Analysis.Visit.VisitPeriodTimeViewModel.WeekCountEntityCollection";
        private const string ThirtyDateCountBaseCacheKey = "Analysis.Visit.VisitPeriodTimeViewModel.ThirtyDateCountEntityCollection";
        private const string MonthCountBaseCacheKey = "Analysis.Visit.VisitPeriodTimeViewModel.MonthCountEntityCollection";

        #region Properties
        /// <summary>
        /// The loaders clear and refill these existing instances rather than assigning new ones, so
        /// the setters are not used here and change notifications come from the
        /// ObservableCollection itself.
        /// </summary>
        private ObservableCollection<TimeCountEntity> timeCountEntityCollection = new ObservableCollection<TimeCountEntity>();
        public ObservableCollection<TimeCountEntity> TimeCountEntityCollection
        {
            get { return timeCountEntityCollection; }
            set { timeCountEntityCollection = value; RaisePropertyChanged(() => TimeCountEntityCollection); }
        }

        private ObservableCollection<TimeFrameCountEntity> tenDateCountEntityCollection = new ObservableCollection<TimeFrameCountEntity>();
        public ObservableCollection<TimeFrameCountEntity> TenDateCountEntityCollection
        {
            get { return tenDateCountEntityCollection; }
            set { tenDateCountEntityCollection = value; RaisePropertyChanged(() => TenDateCountEntityCollection); }
        }

        private ObservableCollection<TimeFrameCountEntity> thirtyDateCountEntityCollection = new ObservableCollection<TimeFrameCountEntity>();
        public ObservableCollection<TimeFrameCountEntity> ThirtyDateCountEntityCollection
        {
            get { return thirtyDateCountEntityCollection; }
            set { thirtyDateCountEntityCollection = value; RaisePropertyChanged(() => ThirtyDateCountEntityCollection); }
        }

        private ObservableCollection<TimeFrameCountEntity> weekCountEntityCollection = new ObservableCollection<TimeFrameCountEntity>();
        public ObservableCollection<TimeFrameCountEntity> WeekCountEntityCollection
        {
            get { return weekCountEntityCollection; }
            set { weekCountEntityCollection = value; RaisePropertyChanged(() => WeekCountEntityCollection); }
        }

        private ObservableCollection<TimeFrameCountEntity> monthCountEntityCollection = new ObservableCollection<TimeFrameCountEntity>();
        public ObservableCollection<TimeFrameCountEntity> MonthCountEntityCollection
        {
            get { return monthCountEntityCollection; }
            set { monthCountEntityCollection = value; RaisePropertyChanged(() => MonthCountEntityCollection); }
        }


        #endregion

        #region Contructors
        public VisitPeriodTimeViewModel()
        {

        }
        #endregion

        #region Override Function
        /// <summary>
        /// Because this is async void, callers cannot await it. The loaders catch and log their own
        /// exceptions, so a failed fetch leaves its collection empty instead of ending the
        /// sequence.
        /// </summary>
        public override async void InitializeAsync()
        {
            base.InitializeAsync();
            IsBusy = true;
            await GetTimeCountDataAsync();
            // Ranges include today. For example, on the 15th, AddDays(-9) gives the 6th, and the
            // 6th through the 15th is ten days. In the same way, -29 covers thirty days and
            // AddMonths(-11) covers twelve months.
            await GetTimeFrameDataAsync(TenDateCountEntityCollection, DateType.Day, DateTime.Now.AddDays(-9), DateTime.Now, TenDateCountBaseCacheKey);
            await GetTimeFrameDataAsync(ThirtyDateCountEntityCollection, DateType.Day, DateTime.Now.AddDays(-29), DateTime.Now, ThirtyDateCountBaseCacheKey);
            await GetTimeFrameDataAsync(WeekCountEntityCollection, DateType.Week, AnalysisDateHelper.TenWeeksAgoDate, DateTime.Now, WeekCountBaseCacheKey);
            await GetTimeFrameDataAsync(MonthCountEntityCollection, DateType.Month, DateTime.Now.AddMonths(-11), DateTime.Now, MonthCountBaseCacheKey);
            // Only the four time-frame collections decide this, so an empty
            // TimeCountEntityCollection alone does not set NoData.
            if (TenDateCountEntityCollection.Count == 0 && ThirtyDateCountEntityCollection.Count == 0 && WeekCountEntityCollection.Count == 0&& MonthCountEntityCollection.Count ==0)
            {
                NoData = true;
                HasData = false;
            }
            else
            {
                NoData = false;
                HasData = true;
            }
            // Keeps IsBusy true for another half second after all five loads have finished.
            await Task.Delay(500);
            IsBusy = false;
        }
        #endregion

        #region Function
        /// <summary>
        /// The request carries only EbayUserKeys, taken from CurrentSelectedEbayMsgKeyList. The
        /// cache key instead comes from GetParamKey, which is built from the selected users, sites,
        /// listing types and time zone.
        /// </summary>
        public async Task GetTimeCountDataAsync()
        {
            try
            {
                TimeCountEntityCollection.Clear();
                var param = new DashboadParam();
                param.EbayUserKeys = CurrentSelectedEbayMsgKeyList;
                // The lambda calls the service and passes the response through CheckResultData.
                // The entry is given an expiry 120 minutes from now.
                var list = await CacheHelper.GetOrSetAsync<List<TimeCountEntity>>(TimeCountBaseCacheKey + GetParamKey(), async () =>
                 {
                     var result = await VisitAnalysisService.GetTimeCountAsync(param);
                     return CheckResultData<List<TimeCountEntity>>(result);
                 }, DateTime.Now.AddMinutes(120), false);
                // A null list sets StausNodata. A non-null but empty list still sets StausDefault
                // and leaves the collection empty.
                if (list == null)
                {
                    LoadStatus = LoadMoreStatus.StausNodata;
                }
                else
                {
                    foreach (var item in list)
                    {
                        TimeCountEntityCollection.Add(item);
                    }
                    LoadStatus = LoadMoreStatus.StausDefault;
                }
            }
            catch (Exception ex)
            {
                // The exception is logged and swallowed. The collection stays cleared and
                // LoadStatus keeps whatever value it had before.
                LoggerHelper.Current.Error(ex.ToString());
            }


        }

        /// <summary>
        /// Fills the caller's collection in place. sqliteKeyValueTableKey is the cache key prefix,
        /// and the request filters are read from AppPreferences and UserInfoPreferences at call
        /// time.
        /// </summary>
        public async Task GetTimeFrameDataAsync(ObservableCollection<TimeFrameCountEntity> dateCountEntityCollection, DateType dateType, DateTime startDate, DateTime endDate, string sqliteKeyValueTableKey)
        {
            try
            {
                var param = new TimeFrameCountParam();
                param.EbayUserKeys = AppPreferences.CurrentSelectedEbayUserList.Select(s => s.EbayUserKey).ToList();
                param.EbaySites = AppPreferences.CurrentSelectedEbaySiteList.Select(s => s.EbaySiteID).ToList();
                param.EbayListTypes = AppPreferences.CurrentSelectedListingTypeList.Select(s => s.Value).ToList();
                param.TimeZone = UserInfoPreferences.TimeZone;
                param.StartDate = startDate;
                param.EndDate = endDate;
                // DateType is sent as its integer value.
                param.DateType = (int)dateType;
                // Clearing happens before the awaited fetch, so bound views show an empty list
                // while the data loads.
                dateCountEntityCollection.Clear();
                var list = await CacheHelper.GetOrSetAsync<List<TimeFrameCountEntity>>(sqliteKeyValueTableKey + GetParamKey(), async () =>
                {
                    var result = await VisitAnalysisService.GetTimeFrameCountAsync(param);
                    return CheckResultData<List<TimeFrameCountEntity>>(result);
                }, DateTime.Now.AddMinutes(120), false);
                if (list == null)
                {
                    LoadStatus = LoadMoreStatus.StausNodata;
                }
                else
                {
                    foreach (var item in list)
                    {
                        dateCountEntityCollection.Add(item);
                    }
                    // LoadStatus is shared by all five loaders, so after InitializeAsync it
                    // reflects the last one, the month range.
                    LoadStatus = LoadMoreStatus.StausDefault;
                }
            }
            catch (Exception ex)
            {
                // Same handling as the time count loader: the error is logged, the collection
                // stays empty, and LoadStatus is unchanged.
                LoggerHelper.Current.Error(ex.ToString());
            }

        }

        /// <summary>
        /// Serializes a TimeFrameCountParam holding only the four selection fields to JSON and
        /// returns its MD5 hash. Identical selections therefore always give the same key string.
        /// </summary>
        public string GetParamKey()
        {
            // The key covers only the selected accounts, sites, listing types and time zone. Start
            // date and end date do not change it, so a cached list is reused for up to two hours
            // regardless of them.
            return EncryptHelper.GetMD5(Newtonsoft.Json.JsonConvert.SerializeObject(new TimeFrameCountParam() { EbayUserKeys = AppPreferences.CurrentSelectedEbayUserList.Select(s => s.EbayUserKey).ToList(), EbaySites = AppPreferences.CurrentSelectedEbaySiteList.Select(s => s.EbaySiteID).ToList(), EbayListTypes = AppPreferences.CurrentSelectedListingTypeList.Select(s => s.Value).ToList(), TimeZone = UserInfoPreferences.TimeZone }));
        }
        #endregion
    }
}
