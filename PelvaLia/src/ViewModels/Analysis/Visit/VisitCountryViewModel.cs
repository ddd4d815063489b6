/*
 * Loads country visit statistics: a top-ten list for the pie chart from the three-day parameter,
 * and table data from the last-week parameter. Each result is cached through CacheHelper for two
 * hours under a prefix plus GetBaseKey(). The table data goes to the shared HandleTableCountData.
 * The pie data instead fills this class's own CountryCountTopTenCollection, naming each country
 * from LocalResources and working out its share of the total. InitializeAsync awaits the pie load
 * and then the table load, so any noPieCountData flag is set before CheckIsShowNoDataView runs.
 */
using PelvaLia.Helpers;
using PelvaLia.Models;
using PelvaLia.Services.Analysis;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Essentials;

namespace PelvaLia.ViewModels.Analysis.Visit
{
    /// <summary>
    /// VisitCountryViewModel的用来获取数据，展示界面的数据的ViewModel
    /// </summary>
    public class VisitCountryViewModel : VisitBaseViewModel
    {
        private const string PieCountCollectionSqliteKeyValueTableKey = "Analysis.Visit.VisitCountryViewModel.CountryCountTopTenCollection";

        private const string TableCountCollectionSqliteKeyValueTableKey = "Analysis.Visit.VisitCountryViewModel.TableCountCollection";


        private ObservableCollection<CountryCountEntity> countryCountTopTenCollection = new ObservableCollection<CountryCountEntity>();

        /// <summary>
        /// The loader changes this instance in place with Clear and Add, so this setter's
        /// notification fires only when the whole collection is replaced.
        /// </summary>
        public ObservableCollection<CountryCountEntity> CountryCountTopTenCollection
        {
            get { return countryCountTopTenCollection; }
            set
            {
                countryCountTopTenCollection = value;
                RaisePropertyChanged(() => CountryCountTopTenCollection);
            }
        }

        /// <summary>
        /// 初始化数据
        /// </summary>
        public override async void InitializeAsync()
        {
            base.InitializeAsync();
            IsBusy = true;
            await GetPieCountDataAsync();
            await GetTableCountDataAsync();
            CheckIsShowNoDataView(); // 无数据的状态
            await Task.Delay(500);
            IsBusy = false;
        }

        /// <summary>
        /// 获取近三天的列表提示层数据
        /// </summary>
        public async Task GetPieCountDataAsync()
        {
            try
            {
                var Data = await CacheHelper.GetOrSetAsync(PieCountCollectionSqliteKeyValueTableKey + GetBaseKey()
                      , async () =>
                      {
                          var Result = await VisitAnalysisService.GetCountryCountTopTenAsync(GetLastThreeDaysCountryCountGetNewParam());
                          return CheckResultData(Result);
                      }
                      , DateTime.Now.AddMinutes(120));
                // The collection is cleared before the no-data check, so empty data leaves the
                // chart empty instead of showing the previous items.
                CountryCountTopTenCollection.Clear();
                if (Data.IsNoData())
                {
                    // The method returns before LoadStatus is reset, and nothing in it sets this
                    // flag back to false.
                    noPieCountData = true;
                    return;
                }
                else
                {
                    // The total includes zero-count items, which are skipped later, so every share
                    // is taken of the full sum.
                    int TotalNumber = Data.Sum(t => t.Count);
                    //添加数据到集合中
                    foreach (var ite in Data)
                    {
                        // Items with a null or empty code get the "Other" resource. The rest use
                        // the code itself as the resource key.
                        if (String.IsNullOrEmpty(ite.CountryCode))
                        {
                            ite.Country = LocalResources["Other"];
                        }
                        else
                        {
                            ite.Country = LocalResources[ite.CountryCode];
                        }

                        // This guards the division, so all-zero counts show "0%".
                        if (TotalNumber == 0)
                        {
                            ite.Percentage = "0%";
                        }
                        else
                        {
                            // The share is rounded to two decimals, then parsed and printed again
                            // to drop trailing zeros. A count of 3 out of 4 gives 75 → "75.00" →
                            // 75 → "75%". A count of 1 out of 3 gives "33.33%".
                            ite.Percentage = ((double.Parse(((double)ite.Count / (double)TotalNumber * 100).ToString("0.00")))).ToString() + "%";
                        }

                        // Zero-count items still get a name and a percentage but are not added to
                        // the chart.
                        if (ite.Count > 0)
                        {
                            CountryCountTopTenCollection.Add(ite);
                        }
                    }
                }

                // This line is reached only when data was present and the loop finished without
                // throwing.
                LoadStatus = LoadMoreStatus.StausDefault;
            }
            catch (Exception ex)
            {
                LoggerHelper.Current.Error(ex.ToString());
            }
        }

        /// <summary>
        /// 获取近7天的列表数据
        /// </summary>
        public async Task GetTableCountDataAsync()
        {
            try
            {
                var Data = await CacheHelper.GetOrSetAsync(TableCountCollectionSqliteKeyValueTableKey + GetBaseKey()
                      , async () =>
                      {
                          var Result = await VisitAnalysisService.GetCountryCountTopTenTableAsync(GetLastWeekCountryCountGetNewParam());
                          return CheckResultData(Result);
                      }
                      , DateTime.Now.AddMinutes(120));
                // Passes true, where the other visit views pass false for their table data.
                HandleTableCountData(Data, true);
            }
            catch (Exception ex)
            {
                LoggerHelper.Current.Error(ex.ToString());
            }
        }
    }
}
