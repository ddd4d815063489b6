/*
 * Loads eBay user aging counts for a window of the last N days, where N is fixed at construction,
 * and exposes them as a bound collection with NoData and HasData flags. InitializeAsync awaits
 * GetTableCountDataAsync, which builds the request from GetLastDaysParam on top of GetBaseParam.
 * The result is read through CacheHelper for two hours, keyed by the base constant plus an MD5 of
 * the serialized request. GetTableCountDataAsync catches its own exceptions, so InitializeAsync
 * always reaches the point where IsBusy is cleared.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using PelvaLia.Helpers;
using PelvaLia.Models;
using PelvaLia.Models.Analysis;
using PelvaLia.Services.Analysis;
using Xamarin.Forms;

namespace PelvaLia.ViewModels.Analysis.Delivery.Aging
{
    /// <summary>
    /// VM 时效数量统计
    /// </summary>
    public class DeliveryAgingViewModel : BaseViewModel
    {

        ObservableCollection<MobileEbayUserAgingCountEntity> tableCountEntityCollection = new ObservableCollection<MobileEbayUserAgingCountEntity>();

        /// <summary>
        /// theLastFewDays becomes the day offset passed to GetLastDaysParam on every fetch and on
        /// every key calculation.
        /// </summary>
        public DeliveryAgingViewModel(int theLastFewDays)
        {
            TheLastFewDays = theLastFewDays;
        }

        private const string TableCountBaseCacheKey = "Analysis.Delivery.User.DeliveryAgingViewModel.TableCountEntityCollection";
        public ObservableCollection<MobileEbayUserAgingCountEntity> TableCountEntityCollection { get => tableCountEntityCollection; set { tableCountEntityCollection = value; RaisePropertyChanged(() => TableCountEntityCollection); } }
        int TheLastFewDays { get; set; }

        public override async void InitializeAsync()
        {
            base.InitializeAsync();
            IsBusy = true;

            await GetTableCountDataAsync();

            //判断显示状态
            if (TableCountEntityCollection.Count == 0)
            {
                NoData = true;
                HasData = false;
            }
            else
            {
                NoData = false;
                HasData = true;
            }
            await Task.Delay(500);
            IsBusy = false;
        }

        public async Task GetTableCountDataAsync()
        {
            try
            {

                // The key includes the serialized request, so a change of selected users, time
                // zone, end date or start date gives a separate cache entry. The start date moves
                // at local midnight, and a new entry is fetched after that.
                List<MobileEbayUserAgingCountEntity> entities = await CacheHelper.GetOrSetAsync(
                    TableCountBaseCacheKey + GetParamKey(),
                    async () =>
                    {
                        ResultData<List<MobileEbayUserAgingCountEntity>> data = await SalesOrderAnalysisService.GetEbayUserAgingCount(GetLastDaysParam(TheLastFewDays));
                        return CheckResultData(data);
                    },
                    DateTime.Now.AddMinutes(120),
                     false);

                // Cleared before the null check, so a null result leaves the table empty and
                // InitializeAsync then reports NoData.
                TableCountEntityCollection.Clear();
                if (entities == null)
                {
                    CanLoadMore = false;
                    LoadStatus = LoadMoreStatus.StausNodata;
                    return;
                }

                foreach (MobileEbayUserAgingCountEntity item in entities)
                {
                    TableCountEntityCollection.Add(item);
                }

                LoadStatus = LoadMoreStatus.StausDefault;

            }
            catch (Exception ex)
            {
                LoggerHelper.Current.Error(ex.ToString());
            }
        }

        /// <summary>
        /// 获取处理获取从自然日开始时间以后的条件
        /// </summary>
        /// <returns></returns>
        public EbaySalesOrderEbayUserAgingCountParam GetBaseParam()
        {
            EbaySalesOrderEbayUserAgingCountParam param = new EbaySalesOrderEbayUserAgingCountParam();
            try
            {
                // With no selected user list, EbayUserKeys keeps whatever value a new param object
                // has.
                if (AppPreferences.CurrentSelectedEbayUserList != null)
                {
                    param.EbayUserKeys = AppPreferences.CurrentSelectedEbayUserList.Select(s => s.EbayUserKey).ToList();
                }
                param.EndDate = AnalysisDateHelper.TodayDate;
                param.TimeZone = UserInfoPreferences.TimeZone;
                return param;
            }
            catch (Exception ex)
            {
                // Even after a failure the param is returned, carrying only the fields that were
                // set before the exception.
                LoggerHelper.Current.Error(ex.ToString());
                return param;
            }
        }
        /// <summary>
        /// 获取最近几天参数
        /// </summary>
        /// <returns></returns>
        public EbaySalesOrderEbayUserAgingCountParam GetLastDaysParam(int day)
        {
            EbaySalesOrderEbayUserAgingCountParam param = GetBaseParam();
            DateTime dateTime = System.DateTime.Now;
            // StartDate is midnight of local today minus day calendar days. With day = 7 at 15:30,
            // the time is dropped and the window starts at the beginning of the seventh previous
            // day.
            dateTime = dateTime.AddDays(-day);
            param.StartDate = dateTime.Date;
            return param;
        }

        public string GetParamKey()
        {
            // The request is rebuilt on each call, so the key reflects the preferences and the
            // date at that moment.
            return EncryptHelper.GetMD5(Newtonsoft.Json.JsonConvert.SerializeObject(GetLastDaysParam(TheLastFewDays)));
        }

        /// <summary>
        /// A new Command is built on each read of this property, and each one runs InitializeAsync
        /// without awaiting it.
        /// </summary>
        public ICommand RefreshCommand => new Command(InitializeAsync);
    }
}
