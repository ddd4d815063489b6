/*
 * Base for the visit-analysis screens: it turns raw lists of named counts into the bound pie and
 * table collections, and builds the shared request parameters and cache key. HandlePieCountData
 * and HandleTableCountData each clear their collection, record whether their section had no data
 * and set LoadStatus, so whichever runs last decides LoadStatus. CheckIsShowNoDataView must be
 * called after both handlers, because it reads the two flags they set to choose between the NoData
 * and HasData views. The last-week and last-three-days parameter builders start from
 * GetCountryCountGetNewParam and only add a StartDate.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using PelvaLia.Helpers;
using PelvaLia.Models;
using PelvaLia.ParamModels.Analysis;
using Xamarin.Forms;
using Newtonsoft.Json;

namespace PelvaLia.ViewModels.Analysis.Visit
{
    public abstract class VisitBaseViewModel : BaseViewModel
    {
        #region Data
        private ObservableCollection<TechnologyCountEntity> pieCountCollection = new ObservableCollection<TechnologyCountEntity>();
        private ObservableCollection<MobileNearlyThreeDaysTableCountEntity> tableCountCollection = new ObservableCollection<MobileNearlyThreeDaysTableCountEntity>();
        /// <summary>
        /// Starting height of the table before any data arrives; HandleTableCountData replaces it
        /// with a value derived from the row count.
        /// </summary>
        private double tableCountHeightRequest = 250;
        #endregion

        #region Properties
        /// <summary>
        /// Plain public fields that raise no change notification; each handler resets its flag to
        /// false on entry and sets it to true only on its no-data path.
        /// </summary>
        public bool noPieCountData = false;
        public bool noTableCountData = false;
        public ObservableCollection<TechnologyCountEntity> PieCountCollection
        {
            get => pieCountCollection;
            set
            {
                pieCountCollection = value;
                RaisePropertyChanged(() => PieCountCollection);
            }
        }

        public ObservableCollection<MobileNearlyThreeDaysTableCountEntity> TableCountCollection
        {
            get => tableCountCollection;
            set
            {
                tableCountCollection = value;
                RaisePropertyChanged(() => TableCountCollection);
            }
        }

        public double TableCountHeightRequest
        {
            get => tableCountHeightRequest;
            set
            {
                tableCountHeightRequest = value;
                RaisePropertyChanged(() => TableCountHeightRequest);
            }
        }
        #endregion

        #region Command
        /// <summary>
        /// A new Command wrapping the base InitializeAsync is built each time this property is
        /// read.
        /// </summary>
        public ICommand RefreshCommand => new Command(InitializeAsync);
        #endregion

        #region Methods
        /// <summary>
        /// The no-data view shows only when both sections are empty; if either one has data, the
        /// content view shows.
        /// </summary>
        public void CheckIsShowNoDataView()
        {
            if (noPieCountData && noTableCountData)
            {
                NoData = true;
                HasData = false;
            }
            else
            {
                NoData = false;
                HasData = true;
            }
        }
        /// <summary>
        /// Computes each entry's share of the summed counts as a two-decimal percentage string,
        /// shortens "Windows" to "Win" in names, and adds only entries with a positive count to the
        /// pie.
        /// </summary>
        public void HandlePieCountData(List<TechnologyCountEntity> data)
        {
            PieCountCollection.Clear();
            noPieCountData = false;
            // Only null counts as no data here; an empty list skips the loop, leaves the flag
            // false, ends with StausDefault and leaves the pie empty.
            if (data == null)
            {
                noPieCountData = true;
                LoadStatus = LoadMoreStatus.StausNodata;
                return;
            }
            var countTotal = data.Sum(t => t.Count);
            foreach (var technologyCountEntity in data)
            {
                if (!string.IsNullOrEmpty(technologyCountEntity.Name))
                {
                    technologyCountEntity.Name = technologyCountEntity.Name.Replace("Windows", "Win");
                }
                // When every count is zero, each entry gets "0%" so there is no division by zero.
                if (countTotal == 0)
                {
                    technologyCountEntity.Percentage = "0%";
                }
                else
                {
                    // Example: counts 1 and 2 give a total of 3, so the first is 33.333…, which is
                    // rounded through "0.00" to 33.33 and stored as "33.33%".
                    var percentage = (double)technologyCountEntity.Count / (double)countTotal * 100;
                    percentage = double.Parse(percentage.ToString("0.00"));
                    technologyCountEntity.Percentage = percentage.ToString() + "%";
                }
                // Entries with a zero count still get a percentage string but are not added to the
                // pie.
                if (technologyCountEntity.Count > 0)
                {
                    PieCountCollection.Add(technologyCountEntity);
                }
            }
            LoadStatus = LoadMoreStatus.StausDefault;
        }
        /// <summary>
        /// Fills the table from the rows, translating names through LocalResources and then
        /// shortening "Windows" to "Win". It sizes the table from the row count.
        /// </summary>
        public void HandleTableCountData(List<MobileNearlyThreeDaysTableCountEntity> data, bool isNeededLocalization = true)
        {
            TableCountCollection.Clear();
            noTableCountData = false;
            if (data.IsNoData())
            {
                noTableCountData = true;
                LoadStatus = LoadMoreStatus.StausNodata;
                return;
            }
            foreach (var technologyCountEntity in data)
            {
                // With localization on, every name is used as a resource key. With it off, only
                // "Total" and "Other", matched case-insensitively, are translated, and other names
                // are kept.
                if (isNeededLocalization)
                {
                    technologyCountEntity.Name = LocalResources[technologyCountEntity.Name];
                }
                else
                {
                    if (technologyCountEntity.Name.ToLower() == "Total".ToLower())
                    {
                        technologyCountEntity.Name = LocalResources["Total"];
                    }
                    if (technologyCountEntity.Name.ToLower() == "Other".ToLower())
                    {
                        technologyCountEntity.Name = LocalResources["Other"];
                    }
                }
                if (!string.IsNullOrEmpty(technologyCountEntity.Name))
                {
                    technologyCountEntity.Name = technologyCountEntity.Name.Replace("Windows", "Win");
                }
                TableCountCollection.Add(technologyCountEntity);
            }
            // One extra row's height is added to the rows. For example, 3 rows give (3 + 1) * 45 =
            // 180.
            TableCountHeightRequest = (TableCountCollection.Count + 1) * 45;
            LoadStatus = LoadMoreStatus.StausDefault;
        }
        /// <summary>
        /// Builds the base query from today's end date, the user's time zone and the current
        /// account, site and listing-type selections. StartDate is left for the callers below to
        /// set.
        /// </summary>
        public CountryCountGetNewParam GetCountryCountGetNewParam()
        {
            var param = new CountryCountGetNewParam();
            param.EndDate = AnalysisDateHelper.TodayDate;
            param.TimeZone = UserInfoPreferences.TimeZone;
            param.DateType = 0;
            // A null selection list leaves the matching parameter at its default instead of
            // sending an empty list.
            if (AppPreferences.CurrentSelectedEbayUserList != null)
            {
                param.EbayUserKeys = AppPreferences.CurrentSelectedEbayUserList.Select(s => s.EbayUserKey).ToList();
            }
            if (AppPreferences.CurrentSelectedEbaySiteList != null)
            {
                param.EbaySites = AppPreferences.CurrentSelectedEbaySiteList.Select(s => s.EbaySiteID).ToList();
            }
            if (AppPreferences.CurrentSelectedListingTypeList != null)
            {
                param.EbayListTypes = AppPreferences.CurrentSelectedListingTypeList.Select(s => s.Value).ToList();
            }
            return param;
        }
        public CountryCountGetNewParam GetLastWeekCountryCountGetNewParam()
        {
            var param = GetCountryCountGetNewParam();
            param.StartDate = AnalysisDateHelper.SameDayLastWeekDate;
            return param;
        }
        public CountryCountGetNewParam GetLastThreeDaysCountryCountGetNewParam()
        {
            var param = GetCountryCountGetNewParam();
            param.StartDate = AnalysisDateHelper.BeforeYesterdayDate;
            return param;
        }
        /// <summary>
        /// MD5 of the JSON form of the base parameters, so the key changes when the end date, time
        /// zone or any selection changes. StartDate is not part of it.
        /// </summary>
        public string GetBaseKey()
        {
            return EncryptHelper.GetMD5(JsonConvert.SerializeObject(GetCountryCountGetNewParam()));
        }
        #endregion
    }
}
