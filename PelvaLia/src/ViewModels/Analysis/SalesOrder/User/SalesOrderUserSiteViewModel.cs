/*
 * Builds a table of sales counts per eBay user broken down by eBay site, for the selected users
 * and currency, over the day before yesterday through today. Results are cached for two hours
 * under a key made from the type name and an MD5 hash of the serialized request. The column titles
 * arrive as site IDs and are replaced with site names. Each row is then relabelled by its RowType:
 * data rows, blank rows, and header or summary rows grouped by SmallGroupName. The rewritten
 * object is published through MobileGeneralTableCountListEntity for binding.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using I18NPortable;
using PelvaLia.Helpers;
using PelvaLia.Models;
using PelvaLia.Services.Analysis;
using Xamarin.Forms;

namespace PelvaLia.ViewModels.Analysis.SalesOrder.User
{
    public class SalesOrderUserSiteViewModel : BaseViewModel
    {
        private MobileGeneralTableCountListEntity mobileGeneralTableCountListEntity;

        public MobileGeneralTableCountListEntity MobileGeneralTableCountListEntity
        {
            get => mobileGeneralTableCountListEntity; set
            {
                mobileGeneralTableCountListEntity = value;
                RaisePropertyChanged(() => MobileGeneralTableCountListEntity);
            }
        }

        /// <summary>
        /// Cache key prefix; the hashed parameters are appended for each request.
        /// </summary>
        private string baseCacheKey = typeof(SalesOrderUserSiteViewModel).ToString();

        public override async void InitializeAsync()
        {
            base.InitializeAsync();
            IsBusy = true;
            try
            {
                var param = new PelvaLia.ParamModels.Analysis.SalesDistributionEbayUserEbaySiteCountParam();
                if (AppPreferences.CurrentSelectedEbayUserList != null)
                {
                    param.EbayUserKeys = AppPreferences.CurrentSelectedEbayUserList.Select(s => s.EbayUserKey).ToList();
                }
                param.TimeZone = UserInfoPreferences.TimeZone;
                param.Type = AppPreferences.CurrentSelectedSalesOrderParamType;
                param.StartDate = AnalysisDateHelper.BeforeYesterdayDate;
                param.EndDate = AnalysisDateHelper.TodayDate;
                // Sites are not filtered in this request, and the selected currency is part of the
                // parameters and so of the cache key.
                param.MsCCode = AppPreferences.CurrentSelectedCurrency;

                var paramKey = EncryptHelper.GetMD5(Newtonsoft.Json.JsonConvert.SerializeObject(param));

                var resultObj = await CacheHelper.GetOrSetAsync(baseCacheKey + paramKey, async () =>
                {
                    var returnModel = await SalesOrderAnalysisService.GetSalesEbayUserEbaySiteCount(param);
                    return CheckResultData(returnModel);
                }, DateTime.Now.AddMinutes(120), false);

                if (resultObj == null)
                {
                    LoadStatus = LoadMoreStatus.StausNodata;
                    return;
                }

                var ebaySiteEntityList = ConstanceHelper.GetEbaySiteEntitys();

                #region Get title
                // A title that matches a known site ID is replaced by that site's name, and any
                // other title becomes the localized "Total" label, so listTitle keeps the original
                // length and order.
                var listTitle = new List<string>();
                resultObj.Title.ForEach(item =>
                {
                    var findItem = ebaySiteEntityList.Where(w => w.EbaySiteID.ToString() == item).FirstOrDefault();
                    if (findItem != null)
                    {
                        item = findItem.EbaySite;
                    }
                    else
                    {
                        item = I18N.Current["Total"];
                    }
                    listTitle.Add(item);
                });
                resultObj.Title = listTitle;
                #endregion

                // Maps the raw group name "Total" to its localized text and passes other names
                // through unchanged.
                Func<string, string> queryGroupNameFunc = (string groupName) =>
                {
                    return (groupName == "Total") ? LocalResources["Total"] : groupName;
                };

                #region Get data
                resultObj.Data.ForEach(item =>
                {
                    if (item.RowType == RowType.DataRow)
                    {
                        var dataType = typeof(MobileGeneralTableCountEntity);
                        // For a data row, properties named Value0, Value1 and so on are found by
                        // reflection and set from listTitle at the same index, with a title of "0"
                        // or "0.00" written as "-". An index with no matching property is skipped
                        // by the null-conditional call.
                        for (int i = 0; i < listTitle.Count; i++)
                        {
                            var propertyItem = dataType.GetProperty("Value" + i.ToString());
                            var propertyItemValue = "";
                            if (listTitle[i] == "0" || listTitle[i] == "0.00")
                            {
                                propertyItemValue = "-";
                            }
                            else
                            {
                                propertyItemValue = listTitle[i];
                            }
                            propertyItem?.SetValue(item, propertyItemValue);
                        }
                        // The row label comes from BigGroupName, so a group named "Total" shows
                        // the localized total text.
                        item.Name = queryGroupNameFunc(item.BigGroupName);
                    }
                    else if (item.RowType == RowType.BlankRow)
                    {
                        // Blank rows only separate sections, so both group names are cleared.
                        item.BigGroupName = "";
                        item.SmallGroupName = "";
                    }
                    else
                    {
                        // Header and summary rows drop the big group, and their label depends on
                        // SmallGroupName.
                        item.BigGroupName = "";

                        if (string.IsNullOrEmpty(item.SmallGroupName))
                        {
                            // With no small group, the row's own Name is used as the translation
                            // key.
                            item.Name = I18N.Current[item.Name];
                        }
                        else if (item.SmallGroupName == "Fee")
                        {
                            // Only the fee total row is relabelled, as localized "Fee" followed by
                            // localized "Total"; other fee rows keep their raw names.
                            if (item.Name == "Total")
                            {
                                item.Name = LocalResources[item.SmallGroupName] + LocalResources["Total"];
                            }
                            else
                            {
                                item.Name = item.Name;
                            }
                        }
                        else if (item.SmallGroupName == "MarkShip")
                        {
                            // MarkShip rows translate their own Name rather than the group name.
                            item.Name = LocalResources[item.Name];
                        }
                        else
                        {
                            item.Name = LocalResources[item.SmallGroupName];
                        }
                    }
                });
                #endregion

                MobileGeneralTableCountListEntity = resultObj;
            }
            catch (System.Exception ex)
            {
                LoggerHelper.Current.Error(ex.ToString());
            }
            finally
            {
                await Task.Delay(500);
                IsBusy = false;
            }
        }

        public ICommand RefreshCommand => new Command(InitializeAsync);
    }
}
