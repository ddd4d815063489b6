/*
 * Shows listing counts for the selected users and sites as a chart and a table with date columns.
 * Both results go through a two-hour cache whose key is an MD5 of the serialized request.
 * OnAppearing builds the view once, then reloads on first show, when the toolbar currency no
 * longer matches the stored preference, on "CurrencyChange" messages and through the user-and-site
 * subscription. RefreshDataFromAPIAsync loads the count first and the table second, then uses both
 * results to choose between the no-data and data layouts. On iOS without the purchase flag it only
 * shows the upgrade panel and loads nothing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using FormsToolkit;
using I18NPortable;
using Newtonsoft.Json;
using PelvaLia.Controls;
using PelvaLia.Helpers;
using PelvaLia.ParamModels.Analysis;
using PelvaLia.Services.Analysis;
using PelvaLia.Views.GlobalFilter;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PelvaLia.Views.Analysis.Listing.Other
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ListingGTCPage : CustomBaseListingContentPage
    {
        /// <summary>
        /// InitializeComponent runs on the first OnAppearing, not in a constructor, so this flag
        /// keeps it from running twice; later appearances only reload when the currency changed.
        /// </summary>
        bool hasInitialize = false;
        /// <summary>
        /// The MD5 of the request JSON is appended to these prefixes, so each combination of users,
        /// sites and time zone (plus currency for the table) gets its own cache entry.
        /// </summary>
        const string gtcCountBaseCacheKey = "PelvaLia.Views.Analysis.Listing.Other.ListingGTCPage.GTCCount";
        const string gtcTableCountBaseCacheKey = "PelvaLia.Views.Analysis.Listing.Other.ListingGTCPage";

        protected override void OnAppearing() {
            base.OnAppearing();
            if (!hasInitialize) {
                InitializeComponent();
                // Not awaited: OnAppearing returns while the load runs, and errors are caught and
                // logged inside the method.
                RefreshDataFromAPIAsync();
                toolbarItemCurrency.Text = AppPreferences.CurrentSelectedCurrency;
                hasInitialize = true;
            } else if (toolbarItemCurrency.Text != AppPreferences.CurrentSelectedCurrency) {
                toolbarItemCurrency.Text = AppPreferences.CurrentSelectedCurrency;
                RefreshDataFromAPIAsync();
            }
            SubscribeEbayUserAndEbaySiteChange(() => RefreshDataFromAPIAsync());
            SubscribeCurrencyChange();
        }

        public void SubscribeCurrencyChange() {
            // Removing the earlier handler before subscribing means repeated appearances leave one
            // currency handler rather than several that would each start a reload.
            MessagingService.Current.Unsubscribe<string>("CurrencyChange");
            MessagingService.Current.Subscribe<string>("CurrencyChange", (m, currencyCode) => {
                toolbarItemCurrency.Text = currencyCode;
                RefreshDataFromAPIAsync();
            });
        }

        async Task RefreshDataFromAPIAsync() {
            // Without the purchase flag, iOS shows only the upgrade panel and the rest of the
            // method does not run.
            if (!AppPreferences.ProHasBeenPurchased && Device.RuntimePlatform == Device.iOS) {
                pleaseUpgradeToProfessionalVersionStackLayout.IsVisible = true;
                return;
            }
            else {
                pleaseUpgradeToProfessionalVersionStackLayout.IsVisible = false;
            }
            pullToRefresh.IsRefreshing = true;
            try {
                //gtc count
                string ebayListingGTCCountParamJsonStr = JsonConvert.SerializeObject(GetEbayListingGTCCountParam());
                // The key is hashed from a request built without NowTime, so it stays the same
                // across calls with the same selection.
                string ebayListingGTCCountParamJsonStrMD5 = ebayListingGTCCountParamJsonStr.GetMD5();
                List<Models.MobileReportBaseEntity> gtcCount = await CacheHelper.GetOrSetAsync(gtcCountBaseCacheKey + ebayListingGTCCountParamJsonStrMD5, async () => {
                    EbayListingGTCCountParam param = GetEbayListingGTCCountParam();
                    // NowTime is set only on the copy sent to the service, after the key was
                    // computed, so the current time never splits the cache.
                    param.NowTime = DateTime.Now;
                    Models.ResultData<List<Models.MobileReportBaseEntity>> apiResult = await OnLineAnalysisService.GetEbayListingGTCCount(param);
                    return CheckResultData(apiResult);
                }, DateTime.Now.AddMinutes(120));

                if (gtcCount != null) {
                    // Only the first four entries are charted; with six entries, the last two are
                    // dropped.
                    gtcCountChart.ItemsSource = gtcCount.Take(4).ToList();
                }


                //gtc table count
                string ebayListingGTCTableCountParamJsonStr = JsonConvert.SerializeObject(GetEbayListingGTCTableCountParam());
                string ebayListingGTCTableCountParamJsonStrMD5 = ebayListingGTCTableCountParamJsonStr.GetMD5();
                Models.MobileGeneralTableCountListEntity gtcTableCount = await CacheHelper.GetOrSetAsync(gtcTableCountBaseCacheKey + ebayListingGTCTableCountParamJsonStrMD5, async () => {
                    EbayListingGTCTableCountParam param = GetEbayListingGTCTableCountParam();
                    param.NowTime = DateTime.Now;
                    Models.ResultData<Models.MobileGeneralTableCountListEntity> apiResult = await OnLineAnalysisService.GetEbayListingGTCTableCount(param);
                    return CheckResultData(apiResult);
                }, DateTime.Now.AddMinutes(120));
                if (gtcTableCount != null) {
                    List<string> listTitle = new List<string>();
                    // Each header is parsed as a date and rewritten in MMddFormat for the table
                    // columns.
                    gtcTableCount.Title.ForEach(item => {
                        DateTime dt = DateTimeHelper.DefaultDateTime;
                        DateTime.TryParse(item, out dt);
                        listTitle.Add(dt.ToString(DateTimeHelper.MMddFormat));
                    });
                    gtcTableCount.Title = listTitle;
                    gtcTableCount.Data.ForEach(item => {
                        // Fee rows keep their own name unless it is blank; a blank Fee row becomes
                        // I18N["Fee"] + I18N["Total"]. Every other row takes the localized name of
                        // its group.
                        if (item.BigGroupName == "Fee") {
                            if (item.Name == "") {
                                item.Name = I18N.Current[item.BigGroupName] + I18N.Current["Total"];
                            }
                            else {
                                item.Name = item.Name;
                            }
                        }
                        else {
                            item.Name = I18N.Current[item.BigGroupName];
                        }
                    });
                    CreateDataGrid(gtcTableCount, gtcTableCountStackLayout, "", 4, 1, false);
                }
                // With no table result, the layout choice rests on the count result alone, and the
                // method stops here.
                if (gtcTableCount == null) {
                    //no data 
                    if (gtcCount.IsNoData()) {
                        noDataStackLayout.IsVisible = true;
                        hasDataStackLayout.IsVisible = false;
                    }
                    else {
                        noDataStackLayout.IsVisible = false;
                        hasDataStackLayout.IsVisible = true;
                    }
                    return;
                }
                // The no-data panel shows only when both the count and the table rows are empty;
                // if either has data, the data layout shows.
                if (gtcCount.IsNoData() && gtcTableCount.Data.IsNoData()) {
                    //no data 
                    noDataStackLayout.IsVisible = true;
                    hasDataStackLayout.IsVisible = false;
                }
                else {
                    noDataStackLayout.IsVisible = false;
                    hasDataStackLayout.IsVisible = true;
                }
            }
            catch (Exception ex) {
                LoggerHelper.Current.Error(ex.ToString());
            }
            finally {
                // The spinner stays up for at least 500 ms after the load ends, including after an
                // error.
                await Task.Delay(500);
                pullToRefresh.IsRefreshing = false;
            }
        }

        /// <summary>
        /// A list that is null in preferences leaves its field unset on the request; otherwise the
        /// keys and site IDs are copied from the current selection.
        /// </summary>
        public EbayListingGTCCountParam GetEbayListingGTCCountParam() {
            EbayListingGTCCountParam param = new EbayListingGTCCountParam();
            if (AppPreferences.CurrentSelectedEbayUserList != null) {
                param.EbayUserKeys = AppPreferences.CurrentSelectedEbayUserList.Select(s => s.EbayUserKey).ToList();
            }
            if (AppPreferences.CurrentSelectedEbaySiteList != null) {
                param.EbaySites = AppPreferences.CurrentSelectedEbaySiteList.Select(s => s.EbaySiteID).ToList();
            }
            param.TimeZone = UserInfoPreferences.TimeZone;
            return param;
        }


        public EbayListingGTCTableCountParam GetEbayListingGTCTableCountParam() {
            EbayListingGTCTableCountParam param = new EbayListingGTCTableCountParam();
            if (AppPreferences.CurrentSelectedEbayUserList != null) {
                param.EbayUserKeys = AppPreferences.CurrentSelectedEbayUserList.Select(s => s.EbayUserKey).ToList();
            }
            if (AppPreferences.CurrentSelectedEbaySiteList != null) {
                param.EbaySites = AppPreferences.CurrentSelectedEbaySiteList.Select(s => s.EbaySiteID).ToList();
            }
            param.TimeZone = UserInfoPreferences.TimeZone;
            // The table request also carries the currency, so changing currency gives a different
            // cache key and a fresh table, while the count key stays the same.
            param.MsCCode = AppPreferences.CurrentSelectedCurrency;
            return param;
        }

        public async void OnCurrencySettingClicked(object sender, EventArgs e) {
            // A new currency popup is pushed only when none is already on the popup stack, so
            // repeated taps do not stack copies.
            if (PopupNavigation.Instance.PopupStack.FirstOrDefault(page => page is CurrencyFilterPage) == null) {
                await PopupNavigation.Instance.PushAsync(new CurrencyFilterPage(), false);
            }
        }

        async void OnPullToRefreshRefreshing(object sender, EventArgs args) {
            // RefreshDataFromAPIAsync also clears IsRefreshing in its finally block; this line
            // clears it again after the awaited call returns.
            pullToRefresh.IsRefreshing = true;
            await RefreshDataFromAPIAsync();
            pullToRefresh.IsRefreshing = false;
        }

        public async override void OnEbayUserAndSiteMultiSelectSettingClicked(object sender, EventArgs e) {
            // As with currency, the filter popup opens only if one is not already on the stack.
            if (PopupNavigation.Instance.PopupStack.FirstOrDefault(page => page is EbayUserAndSiteMultiSelectFilterPage) == null) {
                await PopupNavigation.Instance.PushAsync(new EbayUserAndSiteMultiSelectFilterPage(true, false, true, false, true, true), true);
            }
        }
    }
}
