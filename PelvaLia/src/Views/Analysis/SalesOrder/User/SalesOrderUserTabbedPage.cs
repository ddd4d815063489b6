/*
 * Top-tab container that groups the eBay user, site, SKU and country sales-order pages. The tab
 * index is passed in at construction. Every time the container appears it selects that tab and
 * starts listening for SharedTabbedPageChanged messages, which switch tabs by index. It stops
 * listening when it disappears, so only a visible container reacts to the message.
 */
using System;
using FormsToolkit;
using I18NPortable;
using Naxam.Controls.Forms;
using Xamarin.Forms;

namespace PelvaLia.Views.Analysis.SalesOrder.User
{
    public class SalesOrderUserTabbedPage : TopTabbedPage
    {
        bool hasInitialization;
        int childrenPageIndex;

        public SalesOrderUserTabbedPage(int childrenPageIndex)
        {
            this.Title = I18N.Current["EbayUser"];

            // Kept so that each OnAppearing returns to this tab.
            this.childrenPageIndex = childrenPageIndex;

            if (Device.RuntimePlatform == Device.iOS)
            {
                this.BarTextColor = Color.Black;
                this.BarIndicatorColor = (Color)Application.Current.Resources["NavigationText"];
                this.BarBackgroundColor = Color.White;
                this.BackgroundColor = Color.White;
            }

            // Child order fixes the indexes used by childrenPageIndex and the tab-change message:
            // 0 user, 1 site, 2 SKU, 3 countries.
            this.Children.Add(new SalesOrderUserPage() { Title = I18N.Current["EbayUser"] });
            this.Children.Add(new SalesOrderUserSitePage() { Title = I18N.Current["EbaySite"] });
            this.Children.Add(new SalesOrderUserSKUPage() { Title = "SKU" });
            this.Children.Add(new SalesOrderUserCountryPage() { Title = I18N.Current["Countries"] });
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            if (!hasInitialization)
            {
                hasInitialization = true;
            }
            // Runs on every appearance, so a tab the user chose earlier is replaced by the
            // constructor index when the container shows again.
            this.CurrentPage = this.Children[childrenPageIndex];

            this.SubscribeVisitTabbedPageChange();
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            // Paired with the subscription in OnAppearing so that a hidden container ignores
            // tab-change messages.
            this.UnSubscribeVisitTabbedPageChange();
        }

        public void SubscribeVisitTabbedPageChange()
        {
            MessagingService.Current.Subscribe<int>("SharedTabbedPageChanged",
            (m, index) =>
            {
                // An index at or beyond the child count is ignored; with four children, 3 selects
                // Countries and 4 does nothing.
                if(index < this.Children.Count)
                {
                    this.CurrentPage = this.Children[index];
                }
            });
        }

        public void UnSubscribeVisitTabbedPageChange()
        {
            MessagingService.Current.Unsubscribe<int>("SharedTabbedPageChanged");
        }
    }
}
