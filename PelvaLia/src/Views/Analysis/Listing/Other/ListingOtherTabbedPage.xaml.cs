/*
 * Hosts the list-type page and the GTC page as top tabs, and selects a tab from a constructor
 * index each time it appears. While it is visible, "SharedTabbedPageChanged" messages switch the
 * current tab; the subscription is removed when the page disappears.
 */
using System;
using FormsToolkit;
using I18NPortable;
using Xamarin.Forms;

namespace PelvaLia.Views.Analysis.Listing.Other
{
    public class ListingOtherTabbedPage : Naxam.Controls.Forms.TopTabbedPage
    {
        bool hasInitialization = false;
        int childrenPageIndex = 0;

        public ListingOtherTabbedPage(int childrenPageIndex)
        {
            Title = I18N.Current["Other"];
            this.childrenPageIndex = childrenPageIndex;
            if (Device.RuntimePlatform == Device.iOS) {
                this.BarTextColor = Color.Black;
                this.BarIndicatorColor = (Color)Application.Current.Resources["NavigationText"];
                this.BarBackgroundColor = Color.White;
                this.BackgroundColor = Color.White;
            }
            // The order of adding sets the tab indexes used by childrenPageIndex and by the
            // messages: 0 is the list-type page, 1 is the GTC page.
            this.Children.Add(new ListingEbayListTypePage() { Title = I18N.Current["EbayListType"] });

            this.Children.Add(new ListingGTCPage() { Title = "GTC" });
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            if (!hasInitialization) {

                hasInitialization = true;
            }
            // Set on every appearance, so coming back to this page resets the tab to the
            // constructor index.
            this.CurrentPage = Children[childrenPageIndex];
            SubscribeVisitTabbedPageChange();
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            // Unsubscribing here stops a hidden page from switching tabs on shared messages.
            UnSubscribeVisitTabbedPageChange();
        }

        public void SubscribeVisitTabbedPageChange()
        {
            MessagingService.Current.Subscribe<int>("SharedTabbedPageChanged", (m, index) =>
            {
                // An index at or beyond the child count is ignored and the current tab stays.
                if (index < Children.Count)
                    this.CurrentPage = Children[index];
            });
        }

        public void UnSubscribeVisitTabbedPageChange()
        {
            MessagingService.Current.Unsubscribe<int>("SharedTabbedPageChanged");
        }
    }
}
