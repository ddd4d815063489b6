/*
 * Loads two per-site views of listings for one listing type: a pie breakdown with percentages, and
 * a table of counts. InitializeAsync awaits the pie load first and the table load second. Each
 * load goes through CacheHelper with a two-hour expiry, under its own base key plus
 * GetParamKey(listingType). The pie load clears and refills the passed collection in place, while
 * the table load hands its collection to HandleTableCountDataNew and returns a height for
 * ListingTableCountHeightRequest. NoData and HasData are set only after both loads finish, from
 * whether either collection has items.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using PelvaLia.Helpers;
using PelvaLia.Models;
using PelvaLia.Services.Analysis;
using Xamarin.Forms;

namespace PelvaLia.ViewModels.Analysis.Listing.Site
{
    public class ListingSiteNewViewModel : ListingBaseNewViewModel
    {

        /// <summary>
        /// The same instance is cleared and refilled by GetPieCountDataAsync, so the setter's
        /// change notification fires only when a whole new collection is assigned.
        /// </summary>
        private ObservableCollection<EbayListingPieCountEntity> listingPieCountCollection = new ObservableCollection<EbayListingPieCountEntity>();
        public ObservableCollection<EbayListingPieCountEntity> ListingPieCountCollection
        {
            get
            {
                return listingPieCountCollection;
            }
            set
            {
                listingPieCountCollection = value;
                RaisePropertyChanged(() => ListingPieCountCollection);
            }
        }


        /// <summary>
        /// Separate base keys keep the pie and table results apart in the cache, and the
        /// listing-type suffix added later keeps each type apart.
        /// </summary>
        private const string ListingPieCountCacheKey = "Analysis.Listing.ListingSiteNewViewModel.ListingPieCountCollection";
        private const string ListingTableCountCacheKey = "Analysis.Listing.ListingSiteNewViewModel.ListingTableCountCollection";

        /// <summary>
        /// Only stores the type and title; nothing is loaded until InitializeAsync runs.
        /// </summary>
        public ListingSiteNewViewModel(ListingType listingType, string listingChartTitle)
        {
            ListingType = listingType;
            ListingChartTitle = listingChartTitle;
        }

        /// <summary>
        /// As async void it cannot be awaited, so IsBusy is the only signal that both loads and the
        /// trailing delay are done.
        /// </summary>
        public override async void InitializeAsync()
        {
            base.InitializeAsync();
            IsBusy = true;
            await GetPieCountDataAsync(ListingPieCountCollection, ListingPieCountCacheKey, ListingType);

            ListingTableCountHeightRequest = await GetTableCountDataAsync(ListingTableCountCollection, ListingTableCountCacheKey, ListingType);

            // Sites with a zero count are never added to the pie, so a result holding only zero
            // counts still counts as empty here.
            if (ListingPieCountCollection.Count == 0 && ListingTableCountCollection.Count == 0)
            {
                NoData = true;
                HasData = false;
            }
            else
            {
                NoData = false;
                HasData = true;
            }
            // Keeps the busy indicator up for at least half a second after the data arrives.
            await Task.Delay(500);
            IsBusy = false;
        }

        public async Task GetPieCountDataAsync(ObservableCollection<EbayListingPieCountEntity> listingPieCountEntityCollection, string baseCacheKey, ListingType listingType)
        {
            try
            {
                // The fetch lambda is handed to CacheHelper with an expiry two hours from now;
                // CheckResultData decides what the lambda yields.
                var result = await CacheHelper.GetOrSetAsync(baseCacheKey + GetParamKey(listingType), async () =>
                {
                    var resultdata = await ListingAnalysisService.GetEbayListingEbaySitePieCount(GetLastThreeDaysParam(listingType));
                    return CheckResultData(resultdata);
                }, DateTime.Now.AddMinutes(120));
                // Clearing before the null check means a null result leaves an empty pie rather
                // than the previous data.
                listingPieCountEntityCollection.Clear();
                if (result == null)
                {
                    this.LoadStatus = LoadMoreStatus.StausNodata;
                    return;
                }

                var ebaySiteEntityList = ConstanceHelper.GetEbaySiteEntitys();

                // The total includes zero-count sites, which add nothing, so percentages of the
                // shown slices still sum to about 100.
                var total = result.Sum(t => t.Count);//所有总和
                foreach (var item in result)
                {
                    var entity = ebaySiteEntityList.Where(w => w.EbaySiteID == item.EbaySiteID).FirstOrDefault();
                    // An ID with no matching known site falls back to the numeric ID as text.
                    item.EbaySite = entity != null ? entity.EbaySite : item.EbaySiteID.ToString();
                    if (total == 0)
                    {
                        item.Percentage = "0" + "%";
                    }
                    else
                    {
                        // Rounding to two places through a string and parsing it back drops
                        // trailing zeros: 1 of 3 gives 33.333…, then "33.33", then 33.33%; 1 of 2
                        // gives "50.00", then 50%.
                        item.Percentage = double.Parse(((double)item.Count / total * 100D).ToString("0.00")) + "%";
                    }
                    // Zero-count sites still get a percentage but are left out of the collection.
                    if (item.Count > 0)
                    {
                        listingPieCountEntityCollection.Add(item);
                    }
                }
                LoadStatus = LoadMoreStatus.StausDefault;
            }
            catch (Exception ex)
            {
                // The error is logged and swallowed, LoadStatus is left as it was, and the
                // collection may already have been cleared.
                LoggerHelper.Current.Error(ex.ToString());
            }
        }

        public async Task<double> GetTableCountDataAsync(ObservableCollection<MobileNearlyThreeDaysTableCountEntity> tableCountEntityCollection, string baseCacheKey, ListingType listingType)
        {
            try
            {
                var result = await CacheHelper.GetOrSetAsync(baseCacheKey + GetParamKey(listingType), async () =>
                {
                    var resultdata = await ListingAnalysisService.GetEbayListingEbaySiteCount(GetLastWeekParam(listingType));
                    return CheckResultData(resultdata);
                }, DateTime.Now.AddMinutes(120));
                // Table group names are site IDs as text; any name not matching a known site ID,
                // such as a summary row, is shown as the localized "Total".
                Func<string, string> queryGroupNameFunc = (groupName) =>
                {
                    var ebaySiteEntityList = ConstanceHelper.GetEbaySiteEntitys();
                    var siteEntity = ebaySiteEntityList.Where(w => w.EbaySiteID.ToString() == groupName).FirstOrDefault();
                    if (siteEntity != null)
                        return siteEntity.EbaySite;
                    return LocalResources["Total"];
                };
                return HandleTableCountDataNew(result, tableCountEntityCollection, queryGroupNameFunc, false);
            }
            catch (Exception ex)
            {
                LoggerHelper.Current.Error(ex.ToString());
                // Fallback height used when the table load throws.
                return 250;
            }
        }
    }
}
