/*
 * Hosts two top tabs, eBay site and carrier, for country sales-order analysis, and opens on the
 * tab index given to the constructor. While the page is visible it listens for the
 * SharedTabbedPageChanged message and switches to the tab index that message carries. Subscribing
 * in OnAppearing and unsubscribing in OnDisappearing limits that switching to when this page is
 * shown.
 */
using FormsToolkit;
using Xamarin.Forms;
using Naxam.Controls.Forms;

namespace PelvaLia.Views.Analysis.SalesOrder.Country
{
    public class SalesOrderCountryTabbedPage : TopTabbedPage
    {
        bool hasInitialization = false;
        int childrenPageIndex;
        /// <summary>
        /// childrenPageIndex must be 0 or 1, matching the two children added below, or
        /// Children[childrenPageIndex] in OnAppearing throws.
        /// </summary>
        public SalesOrderCountryTabbedPage(int childrenPageIndex)
        {
            Title = I18NPortable.I18N.Current[Constants.Resources.Countries];
            this.childrenPageIndex = childrenPageIndex;
            if (Device.RuntimePlatform == Device.iOS)
            {
                BarTextColor = Color.Black;
                BarIndicatorColor = (Color)Application.Current.Resources["NavigationText"];
                BarBackgroundColor = Color.White;
                BackgroundColor = Color.White;
            }

            Children.Add(new SalesOrderSiteCountryPage { Title = I18NPortable.I18N.Current[Constants.Resources.EbaySite] });
            Children.Add(new SalesOrderCarrierCountryPage { Title = I18NPortable.I18N.Current[Constants.Resources.Carrier] });
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            if (!hasInitialization)
            {
                hasInitialization = true;
            }
            // Runs on each appearance, so coming back reselects the constructor's tab, not the
            // last one viewed.
            CurrentPage = Children[childrenPageIndex];
            SubscribeVisitTabbedPageChange();
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            UnSubscribeVisitTabbedPageChange();
        }

        public void SubscribeVisitTabbedPageChange()
        {
            MessagingService.Current.Subscribe<int>("SharedTabbedPageChanged", (m, index) =>
            {
                // An index of 2 or more leaves the current tab unchanged.
                if (index < Children.Count)
                {
                    CurrentPage = Children[index];
                }
            });
        }

        public void UnSubscribeVisitTabbedPageChange()
        {
            MessagingService.Current.Unsubscribe<int>("SharedTabbedPageChanged");
        }
    }
}
