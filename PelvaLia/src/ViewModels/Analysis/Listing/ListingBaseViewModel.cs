/*
 * Abstract base for listing analysis view models that keep two count tables, one for new listings
 * and one for ended listings. Each table has its own row collection, height and column width. A
 * subclass passes server rows and the target collection to HandleTableCountData or
 * HandleTableCountDataNew. Both rewrite the labels in place and return a height for the matching
 * height property; HandleTableCountData always reloads, while HandleTableCountDataNew can append.
 * GetBaseParam builds the request from the AppPreferences selections without a listing type.
 * GetLastWeekParam and GetLastThreeDaysParam add the type and start date, and GetParamKey hashes
 * the base parameter into an MD5 cache key.
 */
using PelvaLia.Models;
using PelvaLia.ParamModels.Analysis;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using Syncfusion.Data.Extensions;
using Xamarin.Forms;
using PelvaLia.Helpers;
using Newtonsoft.Json;

namespace PelvaLia.ViewModels.Analysis.Listing
{
    /// <summary>
    /// Listing基类
    /// </summary>
    public abstract class ListingBaseViewModel : BaseViewModel
    {
        /// <summary>
        /// The two tables have separate collections, so filling one never clears the other.
        /// </summary>
        private ObservableCollection<MobileNearlyThreeDaysTableCountEntity> newListingTableCountCollection = new ObservableCollection<MobileNearlyThreeDaysTableCountEntity>();
        private ObservableCollection<MobileNearlyThreeDaysTableCountEntity> endListingTableCountCollection = new ObservableCollection<MobileNearlyThreeDaysTableCountEntity>();

        /// <summary>
        /// new listing TableCount数据
        /// </summary>
        public ObservableCollection<MobileNearlyThreeDaysTableCountEntity> NewListingTableCountCollection
        {
            get { return newListingTableCountCollection; }
            set
            {
                newListingTableCountCollection = value;
                RaisePropertyChanged(() => NewListingTableCountCollection);
            }
        }
        /// <summary>
        /// end listing TableCount数据
        /// </summary>
        public ObservableCollection<MobileNearlyThreeDaysTableCountEntity> EndListingTableCountCollection 
        {
            get { return endListingTableCountCollection; }
            set
            {
                endListingTableCountCollection = value;
                RaisePropertyChanged(() => EndListingTableCountCollection);
            }
        }

        /// <summary>
        /// The 250 defaults match the fallback height the handlers return for empty data.
        /// </summary>
        private double newListingTableCountHeightRequest = 250;
        private double endListingTableCountHeightRequest = 250;
        /// <summary>
        /// Both column widths start at 50 and change only through their setters.
        /// </summary>
        private double newListingDataGridColumnWidth = 50;
        private double endListingDataGridColumnWidth = 50;

        /// <summary>
        /// Listing TableCount高度
        /// </summary>
        public double NewListingTableCountHeightRequest
        {
            get { return newListingTableCountHeightRequest; }
            set
            {
                newListingTableCountHeightRequest = value;
                RaisePropertyChanged(() => NewListingTableCountHeightRequest);
            }
        }

        /// <summary>
        /// Listing TableCount高度
        /// </summary>
        public double EndListingTableCountHeightRequest
        {
            get { return endListingTableCountHeightRequest; }
            set
            {
                endListingTableCountHeightRequest = value;
                RaisePropertyChanged(() => EndListingTableCountHeightRequest);
            }
        }

        /// <summary>
        /// new listing TableCount列宽
        /// </summary>
        public double NewListingDataGridColumnWidth
        {
            get { return newListingDataGridColumnWidth; }
            set
            {
                newListingDataGridColumnWidth = value;
                RaisePropertyChanged(() => NewListingDataGridColumnWidth);
            }
        }
        /// <summary>
        /// end listing TableCount列宽
        /// </summary>
        public double EndListingDataGridColumnWidth 
        {
            get { return endListingDataGridColumnWidth; }
            set
            {
                endListingDataGridColumnWidth = value;
                RaisePropertyChanged(() => EndListingDataGridColumnWidth);
            }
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
            // Without isLoadMore the target is emptied first; with it, new rows are appended and
            // the height covers old and new rows together.
            if (!isLoadMore)
            {
                tableCountEntityCollection.Clear();
            }
            // Empty data stops paging and returns 250. Unlike HandleTableCountData, this path
            // leaves LoadStatus unchanged.
            if (data.IsNoData())
            {
                CanLoadMore = false;
                return heightRequest;
            }
            foreach (var item in data)
            {
                if (item.RowType == RowType.NormalRow)
                {
                    // For normal rows, the group label comes from queryGroupNameFunc, and each day
                    // value is replaced by the LocalResources entry keyed by its own text.
                    item.SmallGroupName = queryGroupNameFunc(item.BigGroupName);
                    item.TodayCount = LocalResources[item.TodayCount];
                    item.YesterdayCount = LocalResources[item.YesterdayCount];
                    item.BeforeYesterdayCount = LocalResources[item.BeforeYesterdayCount];
                    item.SameDayLastWeekCount = LocalResources[item.SameDayLastWeekCount];
                }
                else if (item.RowType == RowType.BlankRow)
                {
                    // Blank rows keep their values but have both labels emptied.
                    item.BigGroupName = "";
                    item.SmallGroupName = "";
                }
                else
                {
                    // For the remaining rows, a Fee "Total" row joins two resources, other fee
                    // rows are flagged IsFeeField and keep their raw Name, and an empty name stays
                    // empty instead of being looked up.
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
                // There is no header allowance: 4 rows give 4 × 45 = 180.
                heightRequest = tableCountEntityCollection.Count * 45;
            }
            return heightRequest;
        }

        /// <summary>
        /// 处理TableCount数据(只能用于增减类别的Listing）
        /// </summary>
        public double HandleTableCountData(List<MobileNearlyThreeDaysTableCountEntity> data,
            ObservableCollection<MobileNearlyThreeDaysTableCountEntity> tableCountEntityCollection,
            Func<string, string> queryGroupNameFunc)
        {
            var nonTranslatedList = new ObservableCollection<MobileNearlyThreeDaysTableCountEntity>();
            // The collection is cleared unconditionally, so this handler only reloads and never
            // appends.
            tableCountEntityCollection.Clear();
            var heightRequest = 250d;
            // Only a null list takes the no-data path. An empty list falls through, adds nothing
            // and returns 250 with LoadStatus set to StausDefault.
            if (data == null)
            {
                CanLoadMore = false;
                LoadStatus = LoadMoreStatus.StausNodata;
                return heightRequest;
            }
            foreach (var item in data)
            {
                // BigGroupName is rewritten before SmallGroupName because this test reads the
                // original SmallGroupName. An Amount row named "Total", compared
                // case-insensitively, gets the Total resource instead of queryGroupNameFunc.
                if (item.SmallGroupName == "Amount")
                {
                    if(item.Name.ToLower() == "Total".ToLower())
                    {
                        item.BigGroupName = LocalResources["Total"];
                    }
                    else
                    {
                        item.BigGroupName = queryGroupNameFunc(item.BigGroupName);
                    }
                }
                else
                {
                    item.BigGroupName = "";
                }
                // A Fee "Total" row becomes the Fee resource followed by the Total resource. Other
                // fee rows are flagged IsFeeField and use their raw Name.
                if (item.SmallGroupName == "Fee")
                {
                    if (item.Name.ToLower() == "Total".ToLower())
                    {
                        item.SmallGroupName = LocalResources[item.SmallGroupName] + LocalResources["Total"];
                    }
                    else
                    {
                        item.IsFeeField = true;
                        item.SmallGroupName = item.Name;
                    }
                }
                else
                {
                    // Every other SmallGroupName, Amount included, is replaced by its
                    // LocalResources entry.
                    item.SmallGroupName = LocalResources[item.SmallGroupName];
                }
                nonTranslatedList.Add(item);
            }
            nonTranslatedList.ForEach(item =>
            {
                tableCountEntityCollection.Add(item);
            });
            if (nonTranslatedList.Count == 0)
            {
                heightRequest = 250;
            }
            else
            {
                // Since the target was cleared, nonTranslatedList.Count equals the rows shown. One
                // extra row is added: 5 rows give 270.
                heightRequest = (nonTranslatedList.Count + 1) * 45;
            }
            // Sets LoadStatus, not LoadMoreStatus, and only after rows were processed.
            LoadStatus = LoadMoreStatus.StausDefault;
            return heightRequest;
        }

        /// <summary>
        /// 获取默认参数
        /// </summary>
        public EbayListingCountParam GetBaseParam()
        {
            // Type and StartDate are left unset here; the dated variants fill them in afterwards.
            var param = new EbayListingCountParam();
            try
            {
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
                param.EndDate = AnalysisDateHelper.TodayDate;
                param.TimeZone = UserInfoPreferences.TimeZone;
                param.MsCCode = AppPreferences.CurrentSelectedCurrency;
                return param;
            }
            catch(Exception ex)
            {
                // Any exception is logged, and whatever fields were already set are returned.
                LoggerHelper.Current.Error(ex.ToString());
                return param;
            }

        }

        /// <summary>
        /// 获取上周参数
        /// </summary>
        public EbayListingCountParam GetLastWeekParam(ListingType listingType)
        {
            var param = GetBaseParam();
            param.Type = (int)listingType;
            // The range runs from the same weekday last week to today's EndDate.
            param.StartDate = AnalysisDateHelper.SameDayLastWeekDate;
            return param;
        }

        /// <summary>
        /// 获取前天三天参数
        /// </summary>
        public EbayListingCountParam GetLastThreeDaysParam(ListingType listingType)
        {
            var param = GetBaseParam();
            param.Type = (int)listingType;
            // The range runs from the day before yesterday to today's EndDate.
            param.StartDate = AnalysisDateHelper.BeforeYesterdayDate;
            return param;
        }

        /// <summary>
        /// 获取缓存Key
        /// </summary>
        public string GetParamKey()
        {
            var param = GetBaseParam();
            // The hashed parameter has no Type or StartDate, so every listing type and date range
            // built from the same selections gets the same key.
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
                // Each read creates a new Command wrapping the inherited InitializeAsync.
                return new Command(InitializeAsync);
            }
        }
    }
}
