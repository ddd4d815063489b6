/*
 * Hosts six visit-statistics child pages as top tabs, selecting the tab index given to the
 * constructor each time the page appears. On disappearing it unsubscribes the
 * "SharedTabbedPageChanged" message key, the same key the SKU marketing tabs use.
 */
using FormsToolkit;
using I18NPortable;
using Xamarin.Forms;
namespace PelvaLia.Views.Analysis.Visit
{
    public class VisitTabbedPage : Naxam.Controls.Forms.TopTabbedPage
    {
        bool hasInitialization;
        int childrenPageIndex;
        public VisitTabbedPage(int childrenPageIndex)
        {
            Title = I18N.Current["Visit"];
            this.childrenPageIndex = childrenPageIndex;
            // Bar and background colours are overridden only on iOS.
            if (Device.RuntimePlatform == Device.iOS)
            {
                BarTextColor = Color.Black;
                BarIndicatorColor = (Color)App.Current.Resources["NavigationText"];
                BarBackgroundColor = Color.White;
                BackgroundColor = Color.White;
            }
            Children.Add(new VisitPeriodTimePage() { Title = I18N.Current["PeriodTime"] });
            Children.Add(new VisitCountryPage() { Title = I18N.Current["Countries"] });
            Children.Add(new VisitDevicePage() { Title = I18N.Current["Devices"] });
            Children.Add(new VisitOSPage() { Title = I18N.Current["OS"] });
            Children.Add(new VisitBrowserPage() { Title = I18N.Current["Browsers"] });
            Children.Add(new VisitMobilePage() { Title = I18N.Current["Platform"] });
        }
        protected override void OnAppearing()
        {
            base.OnAppearing();
            if (!hasInitialization)
            {
                hasInitialization = true;
            }
            // The index must be 0–5 to match the six children added in the constructor. Because
            // this runs on each appearance, returning to the page resets the selected tab.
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
        }
        public void UnSubscribeVisitTabbedPageChange()
        {
            MessagingService.Current.Unsubscribe("SharedTabbedPageChanged");
        }
    }

}
