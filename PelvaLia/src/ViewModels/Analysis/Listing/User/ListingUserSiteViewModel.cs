/*
 * Loads a table of counts by user and site without any permission check, caching it for two hours
 * under the class key plus an MD5 of the serialized request. Site-ID column titles are mapped to
 * site names. Each row is then rewritten by its RowType: data rows get Value properties filled
 * from the titles and a display name from their big group, blank rows lose their group names, and
 * summary rows get localized names. Errors are logged, and the finally block always waits 500 ms
 * before clearing IsBusy.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using PelvaLia.Helpers;
using PelvaLia.Models;
using PelvaLia.ParamModels.Analysis;
using PelvaLia.Services.Analysis;
using Xamarin.Forms;

namespace PelvaLia.ViewModels.Analysis.Listing.User
{
    public class ListingUserSiteViewModel : ListingBaseViewModel
    {
        /// <summary>
        /// Prefix of every cache key; the MD5 of the request is appended to it.
        /// </summary>
        private string baseCacheKey = "PelvaLia.ViewModels.Analysis.Listing.User.ListingUserSiteViewModel";

        private MobileGeneralTableCountListEntity mobileGeneralTableCountListEntity;
        public MobileGeneralTableCountListEntity MobileGeneralTableCountListEntity
        {
            get
            {
                return mobileGeneralTableCountListEntity;
            }
            set
            {
                mobileGeneralTableCountListEntity = value;
                RaisePropertyChanged(() => MobileGeneralTableCountListEntity);
            }
        }

        public override async void InitializeAsync()
        {
            base.InitializeAsync();
            // Loading starts at once; no permission check comes first.
            IsBusy = true;
            try
            {
                try
                {
                    var param = GetBaseParam();
                    param.Type = AppPreferences.CurrentSelectedListingType;
                    param.StartDate = AnalysisDateHelper.BeforeYesterdayDate;
                    // A different type or start date changes the serialized request and so its
                    // hash, giving a separate cache entry.
                    string loadCacheKey = baseCacheKey + EncryptHelper.GetMD5(Newtonsoft.Json.JsonConvert.SerializeObject(param));
                    var resultList = await CacheHelper.GetOrSetAsync(loadCacheKey, async () =>
                     {
                         var result = await OnLineAnalysisService.GetEbayListingEbayUserEbaySiteCount(param);
                         return CheckResultData(result);
                     }, DateTime.Now.AddMinutes(120));
                    if (resultList == null)
                    {
                        LoadStatus = LoadMoreStatus.StausNodata;
                        return;
                    }
                    var ebaySiteEntityList = ConstanceHelper.GetEbaySiteEntitys();
                    var listTitle = new List<string>();
                    // Titles are rebuilt into a new list because assigning to item only changes
                    // the lambda's local; unmatched titles become the localized "Total".
                    resultList.Title.ForEach(item =>
                    {
                        var entity = ebaySiteEntityList.Where(w => w.EbaySiteID.ToString() == item).FirstOrDefault();
                        if (entity != null)
                        {
                            item = entity.EbaySite;
                        }
                        else
                        {
                            item = I18NPortable.I18N.Current["Total"];
                        }
                        listTitle.Add(item);
                    });
                    resultList.Title = listTitle;
                    // Only the exact text "Total" is localized; every other big group name passes
                    // through unchanged.
                    Func<string, string> queryGroupNameFunc = (groupName) =>
                    {
                        if (groupName == "Total")
                            return LocalResources["Total"];
                        return groupName;
                    };
                    resultList.Data.ForEach(item =>
                    {
                        if (item.RowType == RowType.DataRow)
                        {
                            Type type = typeof(MobileGeneralTableCountEntity); //拿到该类型
                            // Properties are found by reflection under the names Value0, Value1
                            // and so on, one per title index.
                            for (int i = 0; i < listTitle.Count; i++)
                            {
                                var propertyInfo = type.GetProperty("Value" + i); //获取指定名称的属性
                                string value = "";
                                // A title of "0" or "0.00" is shown as "-"; any other title is
                                // copied as it is.
                                if (listTitle[i] == "0" || listTitle[i] == "0.00")
                                {
                                    value = "-";
                                }
                                else
                                {
                                    value = listTitle[i];
                                }
                                // An index with no matching Value property is skipped instead of
                                // failing.
                                if (propertyInfo == null) continue;
                                propertyInfo.SetValue(item, value); //设置值
                            }
                            item.Name = queryGroupNameFunc.Invoke(item.BigGroupName);
                        }
                        else if (item.RowType == RowType.BlankRow)
                        {
                            item.BigGroupName = "";
                            item.SmallGroupName = "";
                        }
                        else
                        {
                            //小计列
                            item.BigGroupName = "";
                            // Summary rows lose their big group; with no small group, the row name
                            // is localized directly.
                            if (string.IsNullOrEmpty(item.SmallGroupName))
                            {
                                item.Name = I18NPortable.I18N.Current[item.Name];
                            }
                            else
                            {
                                // For the "Fee" group, a row named "Total" becomes the localized
                                // "Fee" joined to the localized "Total" and keeps its small group;
                                // other Fee rows have their small group cleared.
                                if (item.SmallGroupName == "Fee")
                                {
                                    if (item.Name == "Total")
                                    {
                                        item.Name = I18NPortable.I18N.Current[item.SmallGroupName] + I18NPortable.I18N.Current["Total"];
                                        // This return leaves the lambda for the current row only,
                                        // so ForEach goes on with the next row.
                                        return;
                                    }
                                    item.SmallGroupName = "";
                                }
                                item.Name = I18NPortable.I18N.Current[item.Name];
                            }
                        }
                    });
                    MobileGeneralTableCountListEntity = resultList;
                }
                catch (Exception ex)
                {
                    LoggerHelper.Current.Error(ex.ToString());
                }
            }
            finally
            {
                // Runs after success, error or the null-result return alike, keeping the busy
                // indicator up for at least half a second.
                await Task.Delay(500);
                IsBusy = false;
            }
        }
    }
}
