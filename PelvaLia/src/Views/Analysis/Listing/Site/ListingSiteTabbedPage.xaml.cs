/*
 * Shows a top-tabbed page with three child pages for new listings, ended listings and SKU. Each
 * time it appears it selects the tab given to the constructor, then listens for
 * "SharedTabbedPageChanged" messages carrying a tab index until it disappears.
 */
using FormsToolkit;
using I18NPortable;
using Naxam.Controls.Forms;
using PelvaLia.Helpers;
using System;
using Xamarin.Forms;

namespace PelvaLia.Views.Analysis.Listing.Site {
    public class ListingSiteTabbedPage : TopTabbedPage {

        /// <summary>
        /// childrenPageIndex must be 0 to 2, because OnAppearing indexes Children with it directly.
        /// </summary>
        public ListingSiteTabbedPage(int childrenPageIndex) {
            Title = I18N.Current["EbaySite"];
            this.childrenPageIndex = childrenPageIndex;
            Children.Add(new ListingSiteNewPage(ListingType.New, I18N.Current["NewListing"], I18N.Current["TopEbaySiteNewListingInThreeDays"]) { Title = I18N.Current["NewListing"] });
            Children.Add(new ListingSiteNewPage(ListingType.End, I18N.Current["EndedListing"], I18N.Current["TopEbaySiteEndListingInThreeDays"]) { Title = I18N.Current["EndedListing"] });
            Children.Add(new ListingSiteSKUPage() { Title = "SKU" });
            if (Device.RuntimePlatform == "iOS") {
                BarTextColor = Color.Black;
                BarIndicatorColor = (Color)Application.Current.Resources["NavigationText"];
                BarBackgroundColor = Color.White;
                BackgroundColor = Color.White;
            }
        }

        protected override void OnAppearing() {
            base.OnAppearing();
            if (!hasInitialization) {
                hasInitialization = true;
            }
            // This runs on every appearance, so returning to the page resets it to the
            // constructor's tab.
            CurrentPage = Children[childrenPageIndex];
            SubscribeVisitTabbedPageChange();
        }

        protected override void OnDisappearing() {
            base.OnDisappearing();
            UnSubscribeVisitTabbedPageChange();
        }

        public void SubscribeVisitTabbedPageChange() {
            MessagingService.Current.Subscribe<int>("SharedTabbedPageChanged", (m, index) => {
                // With three children, an index of 3 or more is ignored.
                if (index < Children.Count) {
                    CurrentPage = Children[index];
                }
            });
        }

        public void UnSubscribeVisitTabbedPageChange() {
            // This is paired with OnDisappearing, so a hidden page stops switching tabs on these
            // messages.
            MessagingService.Current.Unsubscribe<int>("SharedTabbedPageChanged");
        }

        bool hasInitialization;
        int childrenPageIndex;
    }
}
