/*
 * Loads eBay listing counts grouped by list type for an analysis page: pie data over a three-day
 * window and table data over a one-week window, each split into new and ended listings.
 * InitializeAsync runs the four loads one after another and fills the bound collections in place.
 * It stores the heights the table loads return, then sets NoData/HasData from whether all four
 * collections ended up empty. Both loaders call CacheHelper.GetOrSetAsync with a per-dataset
 * constant plus GetParamKey() as the key, so each dataset and parameter set is cached separately.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using PelvaLia.Helpers;
using PelvaLia.Models;
using PelvaLia.Services.Analysis;
using Xamarin.Essentials;
using Syncfusion.Data.Extensions;

namespace PelvaLia.ViewModels.Analysis.Listing.Other
{
    public class ListingEbayListTypeViewModel : ListingBaseViewModel
    {
        private const string NewListingPieCountCollectionSqliteKeyValueTableKey = "Analysis.Listing.ListingEbayListTypeViewModel.NewListingPieCountCollection";
        private const string EndListingPieCountCollectionSqliteKeyValueTableKey = "Analysis.Listing.ListingEbayListTypeViewModel.EndListingPieCountCollection";
        private const string NewListingTableCountCollectionSqliteKeyValueTableKey = "Analysis.Listing.ListingEbayListTypeViewModel.NewListingTableCountCollection";
        private const string EndListingTableCountCollectionSqliteKeyValueTableKey = "Analysis.Listing.ListingEbayListTypeViewModel.EndListingTableCountCollection";

        /// <summary>
        /// GetPieCountDataAsync clears and refills this same instance, so loading raises collection
        /// changes rather than this setter's notification.
        /// </summary>
        ObservableCollection<EbayListingEbayListTypePieCountEntity> newListingPieCountCollection = new ObservableCollection<EbayListingEbayListTypePieCountEntity>();
        public ObservableCollection<EbayListingEbayListTypePieCountEntity> NewListingPieCountCollection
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

        ObservableCollection<EbayListingEbayListTypePieCountEntity> endListingPieCountCollection = new ObservableCollection<EbayListingEbayListTypePieCountEntity>();
        public ObservableCollection<EbayListingEbayListTypePieCountEntity> EndListingPieCountCollection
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
        /// The empty check reads all four collections, so it must stay after every load. The pie
        /// loads return nothing; each table load returns the height to store. The 500 ms delay
        /// keeps IsBusy set briefly before it is cleared.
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

        public async Task GetPieCountDataAsync(ObservableCollection<EbayListingEbayListTypePieCountEntity> listingPieCountEntityCollection, string baseCacheKey, ListingType listingType)
        {
            ObservableCollection<EbayListingEbayListTypePieCountEntity> tempCollection = new ObservableCollection<EbayListingEbayListTypePieCountEntity>();

            try
            {
                // The factory queries pie counts for the three-day window of the given listing
                // type and passes the result through CheckResultData, with an expiry two hours
                // ahead.
                var result = await CacheHelper.GetOrSetAsync(baseCacheKey + GetParamKey(), async () =>
                {
                    var data = await ListingAnalysisService.GetEbayListingEbayListTypePieCount(GetLastThreeDaysParam(listingType));
                    return CheckResultData(data);
                }, DateTime.Now.AddMinutes(120));

                // Cleared before the null check, so a null result leaves the chart empty and sets
                // StausNodata.
                listingPieCountEntityCollection.Clear();

                if (result == null)
                {

                    LoadStatus = LoadMoreStatus.StausNodata;
                    return;
                }

                // Sums every row, zero counts included, and this total is the denominator for each
                // percentage; an empty result sums to 0.
                var sum = result.Sum(t => t.Count);
                foreach (var item in result)
                {
                    // An empty name shows the "Other" resource, and any other name is used as a
                    // resource key with its spaces removed, e.g. "Fixed Price" looks up
                    // "FixedPrice".
                    if (string.IsNullOrEmpty(item.EbayListName))
                    {
                        item.EbayListName = LocalResources["Other"];
                    }
                    else
                    {
                        item.EbayListName = LocalResources[item.EbayListName.Replace(" ", "")];
                    }
                    if (sum == 0)
                    {
                        item.Percentage = "0%";
                    }
                    else
                    {
                        // Rounds to two decimals by formatting and parsing back, which also drops
                        // trailing zeros: counts 1 and 2 (sum 3) give 33.33% and 66.67%, while
                        // counts 1 and 1 give 50%.
                        var percentage = (double)item.Count / sum * 100.0;
                        percentage = double.Parse(percentage.ToString("0.00"));
                        item.Percentage = percentage.ToString() + "%";
                    }
                    // Zero-count rows get a label and percentage but are left off the chart.
                    if (item.Count > 0)
                    {

                        tempCollection.Add(item);

                    }

                }
                // Rows are gathered first, so the bound collection only receives items whose
                // labels and percentages are already set.
                tempCollection.ForEach(item =>
                {
                    listingPieCountEntityCollection.Add(item);
                });
                LoadStatus = LoadMoreStatus.StausDefault;
            }
            catch (Exception e)
            {
                // Errors are only logged, and LoadStatus keeps its previous value.
                LoggerHelper.Current.Error(e.ToString());
            }
        }



        public async Task<double> GetTableCountDataAsync(ObservableCollection<MobileNearlyThreeDaysTableCountEntity> tableCountEntityCollection, string baseCacheKey, ListingType listingType)
        {
            try
            {
                // Follows the same caching pattern as the pie load, but the factory queries the
                // one-week window.
                var result = await CacheHelper.GetOrSetAsync(baseCacheKey + GetParamKey(), async () =>
                {
                    var data = await ListingAnalysisService.GetEbayListingEbayListTypeCount(GetLastWeekParam(listingType));
                    return CheckResultData(data);
                }, DateTime.Now.AddMinutes(120));

                // "total" in any letter case maps to the "Total" resource. Any other name is
                // trimmed and prefixed, so " Auction" looks up "EbayListTypeAuction".
                Func<string, string> getGroupName = groupName =>
                {
                    return groupName.ToLower() == "Total".ToLower() ?
                    this.LocalResources["Total"] : this.LocalResources["EbayListType" + groupName.Trim()];
                };


                // The result of HandleTableCountDataNew becomes the table height that
                // InitializeAsync stores.
                return HandleTableCountDataNew(result, tableCountEntityCollection, getGroupName, false);

            }
            catch (Exception e)
            {
                LoggerHelper.Current.Error(e.ToString());
                // On failure, 250 is returned as the height.
                return 250;
            }

        }
    }
}
