/*
 * Loads device-type visit statistics for the mobile view. Pie data comes from the service's
 * top-ten device-type call with the three-day parameter, and table data from its device-type table
 * call with the last-week parameter. Both go through CacheHelper with a two-hour expiry, under
 * keys built from a prefix plus GetBaseKey(). InitializeAsync awaits the two loads in turn, then
 * checks for the no-data state and clears IsBusy after a half-second delay.
 */
using PelvaLia.Helpers;
using PelvaLia.Models;
using PelvaLia.Services.Analysis;
using System;
using System.Threading.Tasks;

namespace PelvaLia.ViewModels.Analysis.Visit
{
    /// <summary>
    /// VisitMobileViewModel的用来获取数据，展示界面的数据的ViewModel
    /// </summary>
    public class VisitMobileViewModel : VisitBaseViewModel
    {
        private const string TableCountCollectionSqliteKeyValueTableKey = "Analysis.Visit.VisitMobileViewModel.TableCountCollection";

        private const string PieCountCollectionSqliteKeyValueTableKey = "Analysis.Visit.VisitMobileViewModel.PieCountEntityCollection";

        /// <summary>
        /// 初始化数据
        /// </summary>
        public override async void InitializeAsync()
        {
            base.InitializeAsync();
            IsBusy = true;
            await GetPieCountDataAsync();
            await GetTableCountDataAsync();
            CheckIsShowNoDataView();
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
                // The key suffix from GetBaseKey() keeps this entry apart from the other visit
                // views, whose prefixes also differ.
                var Data = await CacheHelper.GetOrSetAsync(PieCountCollectionSqliteKeyValueTableKey + GetBaseKey()
      , async () =>
      {
          var Result = await VisitAnalysisService.GetTechnologyCountTopTenDeviceTypeAsync(GetLastThreeDaysCountryCountGetNewParam());
          return CheckResultData(Result);
      }
      , DateTime.Now.AddMinutes(120));
                HandlePieCountData(Data);
            }
            catch (Exception ex)
            {
                // Only logs and returns, so InitializeAsync still runs the table load and resets
                // IsBusy.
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
          var Result = await VisitAnalysisService.GetTechnologyCountTopTenDeviceTypeTableAsync(GetLastWeekCountryCountGetNewParam());
          return CheckResultData(Result);
      }
      , DateTime.Now.AddMinutes(120));
                // False, matching the browser, device and OS views rather than the country view.
                HandleTableCountData(Data, false);
            }
            catch (Exception ex)
            {
                LoggerHelper.Current.Error(ex.ToString());
            }
        }
    }
}
