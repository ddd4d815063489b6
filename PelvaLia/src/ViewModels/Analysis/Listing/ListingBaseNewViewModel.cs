/*
 * Abstract base for listing analysis view models. It holds the count table's rows, its height and
 * its load-more state for a page to bind to, and builds the request parameters and cache key for
 * listing count queries. A subclass passes server rows to HandleTableCountData or
 * HandleTableCountDataNew. Each rewrites the row labels in place, appends the rows to the given
 * collection, updates CanLoadMore and LoadMoreStatus, and returns a height the caller can store in
 * ListingTableCountHeightRequest. GetLastWeekParam and GetLastThreeDaysParam start from
 * GetBaseParam, which reads the current selections from AppPreferences, and GetParamKey hashes
 * that same base parameter.
 */
using Newtonsoft.Json;
using PelvaLia.Helpers;
using PelvaLia.Models;
using PelvaLia.ParamModels.Analysis;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using I18NPortable;
using Syncfusion.Data.Extensions;
using Xamarin.Forms;

namespace PelvaLia.ViewModels.Analysis.Listing
{
    /// <summary>
    /// Listing基类
    /// </summary>
    public abstract class ListingBaseNewViewModel : BaseViewModel
    {
        /// <summary>
        /// 当前页数
        /// </summary>
        public int CurrentPage { get; set; } = 1;
        /// <summary>
        /// 每页大小
        /// </summary>
        public int PageSize { get; set; } = 15;
        /// <summary>
        /// Starts as an empty collection, so bindings have a list before the first data load or any
        /// setter replacement.
        /// </summary>
        private ObservableCollection<MobileNearlyThreeDaysTableCountEntity> listingTableCountCollection = new ObservableCollection<MobileNearlyThreeDaysTableCountEntity>();
        /// <summary>
        /// ListingTable数据
        /// </summary>
        public ObservableCollection<MobileNearlyThreeDaysTableCountEntity> ListingTableCountCollection
        {
            get { return listingTableCountCollection; }
            set
            {
                listingTableCountCollection = value;
                RaisePropertyChanged(() => ListingTableCountCollection);
            }
        }
        /// <summary>
        /// 250 matches the fallback height both table handlers return when there are no rows.
        /// </summary>
        private double listingTableCountHeightRequest = 250;
        /// <summary>
        /// ListingTable高度
        /// </summary>
        public double ListingTableCountHeightRequest
        {
            get { return listingTableCountHeightRequest; }
            set
            {
                listingTableCountHeightRequest = value;
                RaisePropertyChanged(() => ListingTableCountHeightRequest);
            }
        }
        private LoadMoreStatus loadMoreStatus;
        /// <summary>
        /// 加载状态
        /// </summary>
        public LoadMoreStatus LoadMoreStatus
        {
            get { return loadMoreStatus; }
            set
            {
                loadMoreStatus = value;
                // Assigning LoadMoreText discards the value and only raises its change
                // notification, so the bound text is re-read for the new status.
                this.LoadMoreText = string.Empty;
                this.RaisePropertyChanged(() => LoadMoreStatus);
            }
        }
        /// <summary>
        /// 加载状态描述
        /// </summary>
        public string LoadMoreText
        {
            get
            {
                // The text is derived from LoadMoreStatus on every read and is never stored.
                // StausFail and StausError both use the "StausError" resource key.
                switch (LoadMoreStatus)
                {
                    case LoadMoreStatus.StausLoading:
                        return I18N.Current["Loading"];
                    case LoadMoreStatus.StausNodata:
                        return I18N.Current["StausNodata"];
                    case LoadMoreStatus.StausFail:
                        return I18N.Current["StausError"];
                    case LoadMoreStatus.StausEnd:
                        return I18N.Current["StausEnd"];
                    case LoadMoreStatus.StausError:
                        return I18N.Current["StausError"];
                    default:
                        // StausDefault and any unlisted status show the click-to-load-more prompt.
                        return I18N.Current["ClickLoadMore"];

                }
            }
            set { this.RaisePropertyChanged(() => LoadMoreText); }
        }
        /// <summary>
        /// ListingChart标题
        /// </summary>
        public string ListingChartTitle { get; set; }
        /// <summary>
        /// Listing类型
        /// </summary>
        public ListingType ListingType { get; set; }
        /// <summary>
        /// 处理TableCount数据(只能用于增减类别的Listing)
        /// </summary>
        public double HandleTableCountData(List<MobileNearlyThreeDaysTableCountEntity> data, 
            ObservableCollection<MobileNearlyThreeDaysTableCountEntity> tableCountEntityCollection, 
            Func<string, string> queryGroupNameFunc,
            bool isLoadMore = false)
        {
            // Rows are collected here first and added to the target collection only after every
            // label has been rewritten.
            var nonTranslatedList = new ObservableCollection<MobileNearlyThreeDaysTableCountEntity>();
            var heightRequest = 250d;
            // A first load or refresh empties the collection. With isLoadMore the new rows follow
            // the existing ones, and the returned height counts both.
            if (!isLoadMore)
            {
                tableCountEntityCollection.Clear();
            }
            // Empty data stops paging and returns the 250 default. On a load-more call, the rows
            // already in the collection stay.
            if (data.IsNoData())
            {
                CanLoadMore = false;
                LoadMoreStatus = LoadMoreStatus.StausNodata;
                return heightRequest;
            }
            // A page counts as the last one when the distinct BigGroupName values, minus one, fall
            // below PageSize. With PageSize 15, 10 distinct names give 9 < 15, which ends paging;
            // 16 give 15, which keeps StausDefault. CanLoadMore is left as it was in that branch.
            if (data.Select(s => s.BigGroupName).Distinct().Count() - 1 < PageSize)
            {
                CanLoadMore = false;
                LoadMoreStatus = LoadMoreStatus.StausEnd;
            }
            else
            {
                LoadMoreStatus = LoadMoreStatus.StausDefault;
            }
            foreach (var item in data)
            {
                // BigGroupName is rewritten before SmallGroupName because the "Amount" test reads
                // the untranslated SmallGroupName. Only Amount rows keep a group name, mapped
                // through queryGroupNameFunc.
                if (item.SmallGroupName == "Amount")
                {
                    item.BigGroupName = queryGroupNameFunc(item.BigGroupName);
                }
                else
                {
                    item.BigGroupName = "";
                }
                // A Fee row named "Total" gets the concatenated Fee and Total resources. Other fee
                // rows are flagged IsFeeField and use their raw Name without lookup.
                if (item.SmallGroupName == "Fee")
                {
                    if (item.Name == "Total")
                    {
                        item.SmallGroupName = LocalResources[item.SmallGroupName] + LocalResources[item.Name];
                    }
                    else
                    {
                        item.IsFeeField = true;
                        item.SmallGroupName = item.Name;
                    }
                }
                else
                {
                    // Every other SmallGroupName is used as a LocalResources key. The items are
                    // changed in place, so the caller's list also holds the rewritten labels.
                    item.SmallGroupName = LocalResources[item.SmallGroupName];
                }
                nonTranslatedList.Add(item);
            }
            nonTranslatedList.ForEach(item =>
            {
                tableCountEntityCollection.Add(item);
            });
            if (tableCountEntityCollection.Count == 0)
            {
                heightRequest = 250;
            }
            else
            {
                // One extra 45-unit row is added to the row count: 5 rows give (5 + 1) × 45 = 270.
                heightRequest = (tableCountEntityCollection.Count + 1) * 45;
            }
            return heightRequest;
        }

        /// <summary>
        /// 处理TableCount数据(可以用于增减和比例类别的Listing)
        /// </summary>
        public double HandleTableCountDataNew(List<MobileNearlyThreeDaysTableCountEntity> data,
          ObservableCollection<MobileNearlyThreeDaysTableCountEntity> tableCountEntityCollection, 
          Func<string, string> queryGroupNameFunc,
          bool isLoadMore = false)
        {
            var nonTranslatedList = new ObservableCollection<MobileNearlyThreeDaysTableCountEntity>();
            var heightRequest = 250d;
            if (!isLoadMore)
            {
                tableCountEntityCollection.Clear();
            }
            if (data.IsNoData())
            {
                CanLoadMore = false;
                LoadMoreStatus = LoadMoreStatus.StausNodata;
                return heightRequest;
            }
            if (data.Select(s => s.BigGroupName).Distinct().Count() - 1 < PageSize)
            {
                CanLoadMore = false;
                LoadMoreStatus = LoadMoreStatus.StausEnd;
            }
            else
            {
                LoadMoreStatus = LoadMoreStatus.StausDefault;
            }
            foreach (var item in data)
            {
                if (item.RowType == RowType.NormalRow)
                {
                    // For normal rows, the group label comes from queryGroupNameFunc, and each of
                    // the four day values is looked up in LocalResources by its own text.
                    item.SmallGroupName = queryGroupNameFunc(item.BigGroupName);
                    item.TodayCount = LocalResources[item.TodayCount];
                    item.YesterdayCount = LocalResources[item.YesterdayCount];
                    item.BeforeYesterdayCount = LocalResources[item.BeforeYesterdayCount];
                    item.SameDayLastWeekCount =  LocalResources[item.SameDayLastWeekCount];
                }
                else if (item.RowType == RowType.BlankRow)
                {
                    // Blank rows keep their values but lose both labels.
                    item.BigGroupName = "";
                    item.SmallGroupName = "";
                }
                else
                {
                    // Summary rows drop the group name and translate SmallGroupName as in
                    // HandleTableCountData. An empty name is kept as empty instead of being used
                    // as a lookup key.
                    item.BigGroupName = "";
                    if (item.SmallGroupName == "Fee")
                    {
                        if (item.Name == "Total")
                        {
                            item.SmallGroupName = LocalResources[item.SmallGroupName] + LocalResources[item.Name];
                        }
                        else
                        {
                            item.IsFeeField = true;
                            item.SmallGroupName = item.Name;
                        }
                    }
                    else if (item.SmallGroupName == string.Empty)
                    {
                        item.SmallGroupName = "";
                    }
                    else
                    {
                        item.SmallGroupName = LocalResources[item.SmallGroupName];
                    }
                }
                nonTranslatedList.Add(item);
            }
            nonTranslatedList.ForEach(item =>
            {
                tableCountEntityCollection.Add(item);
            });
            if (tableCountEntityCollection.Count == 0)
            {
                heightRequest = 250;
            }
            else
            {
                // No extra row is added here: 5 rows give 5 × 45 = 225.
                heightRequest = tableCountEntityCollection.Count * 45;
            }
            return heightRequest;
        }

        /// <summary>
        /// 获取默认参数
        /// </summary>
        public EbayListingCountParam GetBaseParam(ListingType listingType)
        {
            var param = new EbayListingCountParam();
            // Type is set before the try block, so it survives even if reading the preferences
            // throws.
            param.Type = (int)listingType;
            try
            {
                // Each selection list is copied only when it is non-null; otherwise that parameter
                // field keeps its default.
                if(AppPreferences.CurrentSelectedEbayUserList != null)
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
                // EndDate is today in every variant; callers set only StartDate to widen the
                // range.
                param.EndDate = AnalysisDateHelper.TodayDate;
                param.TimeZone = UserInfoPreferences.TimeZone;
                param.MsCCode = AppPreferences.CurrentSelectedCurrency;
                return param;
            }
            catch (Exception ex)
            {
                // On any failure, the exception is logged and the partly filled parameter is
                // returned, not rethrown.
                LoggerHelper.Current.Error(ex.ToString());
                return param;
            }
        }

        /// <summary>
        /// 获取上周参数
        /// </summary>
        public EbayListingCountParam GetLastWeekParam(ListingType listingType)
        {
            var param = GetBaseParam(listingType);
            // Covers from the same weekday last week through today.
            param.StartDate = AnalysisDateHelper.SameDayLastWeekDate;
            return param;
        }

        /// <summary>
        /// 获取前天三天参数
        /// </summary>
        public EbayListingCountParam GetLastThreeDaysParam(ListingType listingType)
        {
            var param = GetBaseParam(listingType);
            // Covers from the day before yesterday through today.
            param.StartDate = AnalysisDateHelper.BeforeYesterdayDate;
            return param;
        }

        /// <summary>
        /// 获取缓存Key
        /// </summary>
        public string GetParamKey(ListingType listingType)
        {
            var param = GetBaseParam(listingType);
            // StartDate is never set on this parameter, so the key depends only on the type,
            // selections, end date, time zone and currency. The last-week and three-day queries
            // share the same key.
            var json = JsonConvert.SerializeObject(param);
            return EncryptHelper.GetMD5(json);
        }

        /// <summary>
        /// 刷新事件
        /// </summary>
        public ICommand RefreshCommand
        {
            get
            {
                // Each read creates a new Command that runs the inherited InitializeAsync.
                return new Command(InitializeAsync);
            }
        }
    }
}
