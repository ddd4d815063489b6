/*
 * Popup page where the user picks several eBay users, eBay sites and listing types, plus a
 * currency, a listing-type radio and an order-or-package radio, and writes the picks to
 * AppPreferences. OnAppearing copies the saved picks back into the list views by matching IDs
 * against the view model's collections. The selection-changed handlers keep each tab's select-all
 * check box in step with its list, and the check-box handlers select or clear the whole list. OK
 * saves everything and sends "EbayUserAndEbaySiteChange"; OK and Close both pop the popup.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Rg.Plugins.Popup.Pages;
using FormsToolkit;
using PelvaLia.ViewModels;
using PelvaLia.Models;
using PelvaLia.Helpers;
using Xamarin.Forms;
using Syncfusion.XForms.Buttons;
using Syncfusion.ListView.XForms;
using Rg.Plugins.Popup.Services;
using Syncfusion.XForms.ComboBox;

namespace PelvaLia.Views.GlobalFilter
{
    public partial class EbayUserAndSiteMultiSelectFilterPage : PopupPage
    {
        private EbayUserAndSiteMultiSelectFilterViewModel viewModel;
        /// <summary>
        /// Each of these three flags is true while its tab's select-all check box should act on the
        /// list. The selection handler sets it to false just before it writes the view-model value
        /// itself, and the next StateChanged call for that box sets it back to true and returns
        /// without touching the list.
        /// </summary>
        private bool EbaySiteSelectAllCheckBoxIsChangeByMySelf;
        private bool EbayUserSelectAllCheckBoxIsChangeByMySelf;
        private bool ListingTypeSelectAllCheckBoxIsChangeByMySelf;

        /// <summary>
        /// Six visibility switches: three tabs, and the order-group, listing-type-group and
        /// currency sections.
        /// </summary>
        public EbayUserAndSiteMultiSelectFilterPage(bool ebayUserIsVisible, bool ebaySiteIsVisible, bool listingTypeIsVisible, bool orderGroupIsVisible, bool listingTypeGroupIsVisible, bool currencyIsVisible)
        {
            // Set before InitializeComponent, so every StateChanged from then on acts on its list
            // unless a selection handler has just lowered the flag.
            EbaySiteSelectAllCheckBoxIsChangeByMySelf = true;
            EbayUserSelectAllCheckBoxIsChangeByMySelf = true;
            ListingTypeSelectAllCheckBoxIsChangeByMySelf = true;

            InitializeComponent();
            BindingContext = viewModel = new EbayUserAndSiteMultiSelectFilterViewModel();

            tabEbayUser.IsVisible = ebayUserIsVisible;
            tabEbaySite.IsVisible = ebaySiteIsVisible;
            tabListingType.IsVisible = listingTypeIsVisible;
            stackLayoutOrderGroup.IsVisible = orderGroupIsVisible;
            stackLayoutListingTypeGroup.IsVisible = listingTypeGroupIsVisible;
            stackLayoutCurrency.IsVisible = currencyIsVisible;
            // tabOrther shows when any of the three sections shows, and is hidden only when all
            // three are false.
            tabOrther.IsVisible = orderGroupIsVisible || listingTypeGroupIsVisible || currencyIsVisible;
        }

        #region PageEvents
        protected override void OnAppearing()
        {
            base.OnAppearing();

            // Not awaited; the restore loops below look items up in whatever the view model's
            // collections hold at that moment.
            viewModel.InitializeAsync();

            // Selections are rebuilt from AppPreferences on every appearance, so picks left
            // unsaved by an earlier Close are dropped. Saved sites are matched by EbaySiteID, not
            // by reference, and the view model's own instance gets selected. Null entries and
            // saved sites missing from the collection are skipped.
            listViewEbaySite.SelectedItems.Clear();

            foreach (var eachItem in AppPreferences.CurrentSelectedEbaySiteList)
            {
                if (eachItem != null)
                {
                    var targetItem = viewModel.EbaySiteEntityCollection.Where(q => q.EbaySiteID == eachItem.EbaySiteID).FirstOrDefault();
                    if (targetItem != null)
                        listViewEbaySite.SelectedItems.Add(targetItem);
                }
            }

            // Users are matched the same way, by EbayUserKey against ShortNameEntityCollection.
            listViewEbayUser.SelectedItems.Clear();

            foreach (var eachItem in AppPreferences.CurrentSelectedEbayUserList)
            {
                if (eachItem != null)
                {
                    var targetItem = viewModel.ShortNameEntityCollection.Where(q => q.EbayUserKey == eachItem.EbayUserKey).FirstOrDefault();
                    if (targetItem != null)
                        listViewEbayUser.SelectedItems.Add(targetItem);
                }
            }

            // Listing types are matched by Value against ListingTypeCollection.
            listViewListingType.SelectedItems.Clear();

            foreach (var eachListingType in AppPreferences.CurrentSelectedListingTypeList)
            {
                if (eachListingType != null)
                {
                    var targetItem = viewModel.ListingTypeCollection.Where(q => q.Value == eachListingType.Value).FirstOrDefault();
                    if (targetItem != null)
                        listViewListingType.SelectedItems.Add(targetItem);
                }
            }

            // Saved value 0, 1 or 2 checks the New, End or GTC radio; any other value leaves the
            // radios as they are.
            if (AppPreferences.CurrentSelectedListingType == 0)
            {
                radioNewListing.IsChecked = true;
            }
            else if (AppPreferences.CurrentSelectedListingType == 1)
            {
                radioEndListing.IsChecked = true;
            }
            else if (AppPreferences.CurrentSelectedListingType == 2)
            {
                radioGTC.IsChecked = true;
            }

            comboBoxCurrency.SelectedValue = AppPreferences.CurrentSelectedCurrency;
        }
        #endregion

        #region CloseHandler
        /// <summary>
        /// Closing this way writes nothing to AppPreferences, so the current picks are discarded.
        /// </summary>
        private async void OnCloseClicked(object sender, EventArgs e)
        {
            await PopupNavigation.Instance.PopAsync(true);
        }
        #endregion

        #region EbayUserTabEvent
        private void ListViewEbayUserSelectionChanged(object sender, ItemSelectionChangedEventArgs e)
        {
            // Example: with 5 users, selecting the fifth makes the count 5 and ticks select-all.
            // Deselecting one then drops the count to 4 and unticks it. The flag is lowered first,
            // so the StateChanged that follows only resets the flag instead of clearing the other
            // 4. The view-model value is written only when it differs, so a no-op write never
            // lowers the flag.
            if (listViewEbayUser.SelectedItems.Count() == viewModel.ShortNameEntityCollection.Count)
            {
                if (viewModel.EbayUserSelectAllCheckBoxIsChecked == false)
                {
                    EbayUserSelectAllCheckBoxIsChangeByMySelf = false;
                    viewModel.EbayUserSelectAllCheckBoxIsChecked = true;
                }
            }
            else
            {
                if (viewModel.EbayUserSelectAllCheckBoxIsChecked == true)
                {
                    EbayUserSelectAllCheckBoxIsChangeByMySelf = false;
                    viewModel.EbayUserSelectAllCheckBoxIsChecked = false;
                }
            }
        }

        private void EbayUserSelectAllCheckBoxStateChanged(object sender, StateChangedEventArgs e)
        {
            // A false flag means this change came from the selection handler above, so the flag is
            // restored and the list left alone.
            if (!EbayUserSelectAllCheckBoxIsChangeByMySelf)
            {
                EbayUserSelectAllCheckBoxIsChangeByMySelf = true;
                return;
            }

            // Checked adds each user not yet selected, so none is added twice. Unchecked and the
            // indeterminate null state both clear the list.
            if (e.IsChecked == true)
            {
                foreach (var eachItem in viewModel.ShortNameEntityCollection)
                {
                    if (listViewEbayUser.SelectedItems.Contains(eachItem) == false)
                    {
                        listViewEbayUser.SelectedItems.Add(eachItem);
                    }
                }
            }
            else if (e.IsChecked == false)
            {
                listViewEbayUser.SelectedItems.Clear();
            }
            else
            {
                listViewEbayUser.SelectedItems.Clear();
            }
        }
        #endregion

        #region EbaySiteTabEvent
        /// <summary>
        /// Same count check as the user tab, here against EbaySiteEntityCollection with its own
        /// flag.
        /// </summary>
        private void ListViewEbaySiteSelectionChanged(object sender, ItemSelectionChangedEventArgs e)
        {
            if (listViewEbaySite.SelectedItems.Count() == viewModel.EbaySiteEntityCollection.Count)
            {
                if (viewModel.EbaySiteSelectAllCheckBoxIsChecked == false)
                {
                    EbaySiteSelectAllCheckBoxIsChangeByMySelf = false;
                    viewModel.EbaySiteSelectAllCheckBoxIsChecked = true;
                }
            }
            else
            {
                if (viewModel.EbaySiteSelectAllCheckBoxIsChecked == true)
                {
                    EbaySiteSelectAllCheckBoxIsChangeByMySelf = false;
                    viewModel.EbaySiteSelectAllCheckBoxIsChecked = false;
                }
            }
        }

        private void EbaySiteSelectAllCheckBoxStateChanged(object sender, StateChangedEventArgs e)
        {
            // As on the user tab: a lowered flag is reset and the change ignored. Otherwise
            // checked selects every site, and unchecked or null clears the list.
            if (!EbaySiteSelectAllCheckBoxIsChangeByMySelf)
            {
                EbaySiteSelectAllCheckBoxIsChangeByMySelf = true;
                return;
            }

            if (e.IsChecked == true)
            {
                foreach (var eachItem in viewModel.EbaySiteEntityCollection)
                {
                    if (listViewEbaySite.SelectedItems.Contains(eachItem) == false)
                    {
                        listViewEbaySite.SelectedItems.Add(eachItem);
                    }
                }
            }
            else if (e.IsChecked == false)
            {
                listViewEbaySite.SelectedItems.Clear();
            }
            else
            {
                listViewEbaySite.SelectedItems.Clear();
            }
        }
        #endregion

        /// <summary>
        /// Listing-type tab version of the same select-all sync, using
        /// ListingTypeSelectAllCheckBoxIsChangeByMySelf.
        /// </summary>
        private void ListViewListingTypeSelectionChanged(object sender, ItemSelectionChangedEventArgs e)
        {
            if (listViewListingType.SelectedItems.Count() == viewModel.ListingTypeCollection.Count)
            {
                if (viewModel.ListingTypeSelectAllCheckBoxIsChecked == false)
                {
                    ListingTypeSelectAllCheckBoxIsChangeByMySelf = false;
                    viewModel.ListingTypeSelectAllCheckBoxIsChecked = true;
                }
            }
            else
            {
                if (viewModel.ListingTypeSelectAllCheckBoxIsChecked == true)
                {
                    ListingTypeSelectAllCheckBoxIsChangeByMySelf = false;
                    viewModel.ListingTypeSelectAllCheckBoxIsChecked = false;
                }
            }
        }

        private void ListingTypeSelectAllCheckBoxStateChanged(object sender, StateChangedEventArgs e)
        {
            if (!ListingTypeSelectAllCheckBoxIsChangeByMySelf)
            {
                ListingTypeSelectAllCheckBoxIsChangeByMySelf = true;
                return;
            }

            if (e.IsChecked == true)
            {
                foreach (var eachItem in viewModel.ListingTypeCollection)
                {
                    if (listViewListingType.SelectedItems.Contains(eachItem) == false)
                    {
                        listViewListingType.SelectedItems.Add(eachItem);
                    }
                }
            }
            else if (e.IsChecked == false)
            {
                listViewListingType.SelectedItems.Clear();
            }
            else
            {
                listViewListingType.SelectedItems.Clear();
            }
        }

        #region PageMainVisibleEvent
        private void OnListViewItemTapped(object sender, Syncfusion.ListView.XForms.ItemTappedEventArgs e)
        {
        }

        /// <summary>
        /// Saves in this order: sites, users, listing types, currency, listing-type radio,
        /// sales-order radio. The message is sent last, so subscribers read the new values. If a
        /// step throws, for example on a cast of an item of another type, the earlier writes stay
        /// and the later ones and the message are skipped. The error is logged, and finally still
        /// closes the popup.
        /// </summary>
        private async void OnOKClicked(object sender, EventArgs e)
        {
            try
            {
                // Null items are skipped, and a site whose EbaySiteID is already listed is not
                // added again. The saved list therefore holds each ID once, in SelectedItems
                // order. An empty selection saves an empty list.
                var currentSelectedEbaySiteList = new List<EbaySiteEntity>();

                foreach (var eachItem in listViewEbaySite.SelectedItems)
                {
                    var selectedItem = (EbaySiteEntity)eachItem;

                    if (selectedItem != null)
                    {
                        if (currentSelectedEbaySiteList.Where(q => q.EbaySiteID == selectedItem.EbaySiteID).Any() == false)
                        {
                            currentSelectedEbaySiteList.Add(selectedItem);
                        }
                    }
                }

                AppPreferences.CurrentSelectedEbaySiteList = currentSelectedEbaySiteList;

                // Users are de-duplicated by EbayUserKey in the same way.
                var currentSelectedEbayUserList = new List<ShortNameEntity>();

                foreach (var eachItem in listViewEbayUser.SelectedItems)
                {
                    var selectedItem = (ShortNameEntity)eachItem;

                    if (selectedItem != null)
                    {
                        if (currentSelectedEbayUserList.Where(q => q.EbayUserKey == selectedItem.EbayUserKey).Any() == false)
                        {
                            currentSelectedEbayUserList.Add(selectedItem);
                        }
                    }
                }

                AppPreferences.CurrentSelectedEbayUserList = currentSelectedEbayUserList;

                // Listing types are de-duplicated by Value.
                var currentSelectedListingTypeList = new List<NameValueEntity>();

                foreach (var eachItem in listViewListingType.SelectedItems)
                {
                    var selectedItem = (NameValueEntity)eachItem;

                    if (selectedItem != null)
                    {
                        if (currentSelectedListingTypeList.Where(q => q.Value == selectedItem.Value).Any() == false)
                        {
                            currentSelectedListingTypeList.Add(selectedItem);
                        }
                    }
                }

                AppPreferences.CurrentSelectedListingTypeList = currentSelectedListingTypeList;

                // A null combo value keeps the currency saved before instead of clearing it.
                if(comboBoxCurrency.SelectedValue != null)
                {
                    AppPreferences.CurrentSelectedCurrency = comboBoxCurrency.SelectedValue.ToString();
                }

                // Only a checked radio writes a value. With none of New, End and GTC checked, the
                // saved listing type stays as it was; if more than one were checked, the later
                // check below wins.
                if (radioNewListing.IsChecked == true)
                {
                    AppPreferences.CurrentSelectedListingType = 0;
                }

                if (radioEndListing.IsChecked == true)
                {
                    AppPreferences.CurrentSelectedListingType = 1;
                }

                if (radioGTC.IsChecked == true)
                {
                    AppPreferences.CurrentSelectedListingType = 2;
                }

                // radioOrder saves 0 and radioPackage saves 1 to
                // CurrentSelectedSalesOrderParamType; with neither checked, the value is
                // unchanged.
                if (radioOrder.IsChecked == true)
                {
                    AppPreferences.CurrentSelectedSalesOrderParamType = 0;
                }

                if (radioPackage.IsChecked == true)
                {
                    AppPreferences.CurrentSelectedSalesOrderParamType = 1;
                }

                // Reached only when every save above succeeded.
                MessagingService.Current.SendMessage("EbayUserAndEbaySiteChange");
            }
            catch (Exception ex)
            {
                LoggerHelper.Current.Error(ex.ToString());
            }
            finally
            {
                // Runs on success and on failure alike, so the popup always closes.
                await PopupNavigation.Instance.PopAsync(true);
            }
        }
        #endregion
    }
}
