/*
 * Loads eBay listing counts grouped by eBay site for an analysis page: pie data over a three-day
 * window and table data over a one-week window, split into new and ended listings. InitializeAsync
 * awaits four loads in order, then sets NoData/HasData from whether all four collections are
 * empty. Site IDs from the service are turned into site names using the list from
 * ConstanceHelper.GetEbaySiteEntitys(). Cache entries are keyed by a per-dataset constant plus
 * GetParamKey().
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using PelvaLia.Helpers;
using PelvaLia.Models;
using PelvaLia.Services.Analysis;
using System.Collections.ObjectModel;

namespace PelvaLia.ViewModels.Analysis.Listing.Site
{
    public class ListingSiteViewModel : ListingBaseViewModel
    {
        private const string NewListingPieCountCollectionSqliteKeyValueTableKey = "Analysis.Listing.ListingEbaySiteViewModel.NewListingPieCountCollection";
        private const string EndListingPieCountCollectionSqliteKeyValueTableKey = "Analysis.Listing.ListingEbaySiteViewModel.EndListingPieCountCollection";
        private const string NewListingTableCountCollectionSqliteKeyValueTableKey = "Analysis.Listing.ListingEbaySiteViewModel.NewListingTableCountCollection";
        private const string EndListingTableCountCollectionSqliteKeyValueTableKey = "Analysis.Listing.ListingEbaySiteViewModel.EndListingTableCountCollection";

        /// <summary>
        /// Loading clears and refills this instance in place, so bindings see collection changes
        /// rather than a property change.
        /// </summary>
        ObservableCollection<EbayListingPieCountEntity> newListingPieCountCollection = new ObservableCollection<EbayListingPieCountEntity>();
        public ObservableCollection<EbayListingPieCountEntity> NewListingPieCountCollection
        {
            get
            {
                return this.newListingPieCountCollection;
            }
            set
            {
                newListingPieCountCollection = value;
                RaisePropertyChanged(() => NewListingPieCountCollection);
            }
        }

        ObservableCollection<EbayListingPieCountEntity> endListingPieCountCollection = new ObservableCollection<EbayListingPieCountEntity>();
        public ObservableCollection<EbayListingPieCountEntity> EndListingPieCountCollection
        {
            get
            {
                return this.endListingPieCountCollection;
            }
            set
            {
                endListingPieCountCollection = value;
                RaisePropertyChanged(() => EndListingPieCountCollection);
            }
        }

        /// <summary>
        /// The empty check reads all four collections and must follow every load. The 500 ms delay
        /// comes before IsBusy is cleared.
        /// </summary>
        public override async void InitializeAsync()
        {
            base.InitializeAsync();
            IsBusy = true;
            await GetPieCountDataAsync(NewListingPieCountCollection, NewListingPieCountCollectionSqliteKeyValueTableKey, ListingType.New);
            await GetPieCountDataAsync(EndListingPieCountCollection, EndListingPieCountCollectionSqliteKeyValueTableKey, ListingType.End);
            NewListingTableCountHeightRequest = await GetTableCountDataAsync(NewListingTableCountCollection, NewListingTableCountCollectionSqliteKeyValueTableKey, ListingType.New);
            EndListingTableCountHeightRequest = await GetTableCountDataAsync(EndListingTableCountCollection, EndListingTableCountCollectionSqliteKeyValueTableKey, ListingType.End);

            if (NewListingPieCountCollection.Count == 0
                && EndListingPieCountCollection.Count == 0
                && NewListingTableCountCollection.Count == 0
                && EndListingTableCountCollection.Count == 0)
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

        public async Task GetPieCountDataAsync(ObservableCollection<EbayListingPieCountEntity> listingPieCountEntityCollection, string baseCacheKey, ListingType listingType)
        {
            try
            {
                // The factory requests site pie counts for the three-day window of the listing
                // type, checked by CheckResultData, with an expiry two hours ahead.
                var result = await CacheHelper.GetOrSetAsync(baseCacheKey + GetParamKey(), async () =>
                {
                    var data = await ListingAnalysisService.GetEbayListingEbaySitePieCount(GetLastThreeDaysParam(listingType));
                    return CheckResultData(data);
                }, DateTime.Now.AddMinutes(120));
                // Cleared before the null check, so a null result leaves an empty chart with
                // StausNodata.
                listingPieCountEntityCollection.Clear();
                if (result == null)
                {

                    LoadStatus = LoadMoreStatus.StausNodata;
                    return;
                }

                var ebaySiteEntitys = ConstanceHelper.GetEbaySiteEntitys();
                // This total covers every row, zero counts included, and is the denominator for
                // each percentage.
                var sum = result.Sum(t => t.Count);
                foreach (var item in result)
                {
                    // A site ID missing from the site list falls back to its number as text, e.g.
                    // ID 77 shows as "77".
                    var ebaySiteEntity = ebaySiteEntitys.Where(w => w.EbaySiteID == item.EbaySiteID).FirstOrDefault();
                    item.EbaySite = ebaySiteEntity != null ? ebaySiteEntity.EbaySite : item.EbaySiteID.ToString();
                    // With a sum of 0, every row reads "0%" and no division happens.
                    if (sum == 0)
                    {
                        item.Percentage = "0%";
                    }
                    else
                    {
                        // Two-decimal rounding by format-and-parse: counts 1 and 2 give 33.33% and
                        // 66.67%, and counts 2 and 2 give 50% because the round trip drops
                        // trailing zeros.
                        var percentage = (double)item.Count / sum * 100.0;
                        percentage = double.Parse(percentage.ToString("0.00"));
                        item.Percentage = percentage.ToString() + "%";
                    }
                    // Rows go into the bound collection one at a time as they are processed, and
                    // zero-count rows are skipped.
                    if (item.Count > 0)
                    {
                        listingPieCountEntityCollection.Add(item);
                    }

                }
                LoadStatus = LoadMoreStatus.StausDefault;
            }
            catch (Exception e)
            {
                // Exceptions are only logged: rows already added stay, and LoadStatus is
                // unchanged.
                LoggerHelper.Current.Error(e.ToString());
            }
        }

        public async Task<double> GetTableCountDataAsync(ObservableCollection<MobileNearlyThreeDaysTableCountEntity> tableCountEntityCollection, string baseCacheKey, ListingType listingType)
        {

            try
            {
                var result = await CacheHelper.GetOrSetAsync(baseCacheKey + GetParamKey(), async () =>
                {
                    var data = await ListingAnalysisService.GetEbayListingEbaySiteCount(GetLastWeekParam(listingType));
                    return CheckResultData(data);
                }, DateTime.Now.AddMinutes(120));
                // Group names are compared with site IDs as strings. Any name matching no site ID
                // gets the "Total" resource. The site list is fetched again on every call.
                Func<string, string> getGroupName = groupName =>
                {
                    var ebaySiteEntity = ConstanceHelper.GetEbaySiteEntitys().Where(w => w.EbaySiteID.ToString() == groupName).FirstOrDefault();
                    if (ebaySiteEntity != null)
                    {
                        return ebaySiteEntity.EbaySite;
                    }
                    return this.LocalResources["Total"];
                };
                // HandleTableCountData's result becomes the table height request that
                // InitializeAsync stores.
                return HandleTableCountData(result, tableCountEntityCollection, getGroupName);

            }
            catch (Exception e)
            {
                LoggerHelper.Current.Error(e.ToString());
                // 250 is the height returned when loading fails.
                return 250;
            }

        }
    }
}
