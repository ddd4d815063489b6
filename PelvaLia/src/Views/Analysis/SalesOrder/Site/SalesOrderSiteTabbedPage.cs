/*
 * Hosts the eBay-site sales-order tabs, a site summary and a SKU breakdown, and selects the tab
 * whose index was passed to the constructor each time it appears. While on screen it follows
 * SharedTabbedPageChanged messages to switch tabs. It subscribes on appearing and unsubscribes on
 * disappearing, so the messages have no effect while the page is hidden.
 */
using FormsToolkit;
using Xamarin.Forms;
using Naxam.Controls.Forms;

namespace PelvaLia.Views.Analysis.SalesOrder.Site
{
    public class SalesOrderSiteTabbedPage : TopTabbedPage
    {
        bool hasInitialization = false;
        int childrenPageIndex;
        /// <summary>
        /// Valid indexes are 0 for the site tab and 1 for the SKU tab; anything else makes
        /// OnAppearing throw when it indexes Children.
        /// </summary>
        public SalesOrderSiteTabbedPage(int childrenPageIndex)
        {
            Title = I18NPortable.I18N.Current[Constants.Resources.EbaySite];
            this.childrenPageIndex = childrenPageIndex;
            if (Device.RuntimePlatform == Device.iOS)
            {
                BarTextColor = Color.Black;
                BarIndicatorColor = (Color)Application.Current.Resources["NavigationText"];
                BarBackgroundColor = Color.White;
                BackgroundColor = Color.White;
            }

            Children.Add(new SalesOrderSitePage { Title = I18NPortable.I18N.Current[Constants.Resources.EbaySite] });
            // The SKU tab title is the Constants.Resources.SKU value itself, not an I18N lookup
            // like the other titles.
            Children.Add(new SalesOrderSiteSKUPage { Title = Constants.Resources.SKU });
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            if (!hasInitialization)
            {
                hasInitialization = true;
            }
            // Reapplied on every appearance, which resets the selection to the constructor's tab.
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
                // Indexes of Children.Count or more, here 2 or higher, are ignored.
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
