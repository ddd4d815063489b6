/*
 * Hosts four ranked-listing child pages as top tabs, opening on the tab index passed to the
 * constructor. While visible, the page listens for integer "SharedTabbedPageChanged" messages and
 * switches to that tab. It stops listening when it disappears, so subscribe and unsubscribe pair
 * with each appearance.
 */
using FormsToolkit;
using I18NPortable;
using System;
using Xamarin.Forms;
namespace PelvaLia.Views.Analysis.SKU.SKUMarketing
{
    public class SKUMarketingTabbedPage : Naxam.Controls.Forms.TopTabbedPage
    {
        private bool hasInitialization;
        private int childrenPageIndex;
        public SKUMarketingTabbedPage(int childrenPageIndex)
        {
            Title = I18N.Current["SKUMarketing"];
            this.childrenPageIndex = childrenPageIndex;
            // Bar and background colours are set only on iOS; other platforms keep the control's
            // defaults.
            if (Device.RuntimePlatform == Device.iOS)
            {
                BarTextColor = Color.Black;
                BarIndicatorColor = (Color)App.Current.Resources["NavigationText"];
                BarBackgroundColor = Color.White;
                BackgroundColor = Color.White;
            }
            Children.Add(new SKUMarketingMostViewedPage() { Title = I18N.Current["MostViewed"] });
            Children.Add(new SKUMarketingLessViewedPage() { Title = I18N.Current["LessViewed"] });
            Children.Add(new SKUMarketingMostSoldPage() { Title = I18N.Current["MostSold"] });
            Children.Add(new SKUMarketingLessSoldPage() { Title = I18N.Current["LessSold"] });
        }
        protected override void OnAppearing()
        {
            base.OnAppearing();
            if (!hasInitialization)
            {
                hasInitialization = true;
            }
            // Reapplied on every appearance, so returning here resets the tab to the constructor
            // index; that index must be 0–3, since four children exist.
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
                // Indices at or beyond the child count are ignored, e.g. 4 with four tabs.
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
