/*
 * Builds a top-tabbed page with three aging views for 7, 14 and 30 days, and selects the
 * constructor-given tab whenever the page appears. While the page is visible, it listens for
 * integer "SharedTabbedPageChanged" messages that switch the tab. It subscribes in OnAppearing and
 * unsubscribes in OnDisappearing, so messages move tabs only while the page is on screen.
 */
using System;
using FormsToolkit;
using I18NPortable;
using Naxam.Controls.Forms;
using PelvaLia.Constants;
using PelvaLia.ViewModels.Analysis.Delivery.Aging;
using Xamarin.Forms;

namespace PelvaLia.Views.Analysis.Delivery.Aging
{
    public class DeliveryAgingTabbedPage : TopTabbedPage
    {
        bool hasInitialization;
        /// <summary>
        /// Should be 0, 1 or 2, because it indexes Children directly, matching the three tabs added
        /// below.
        /// </summary>
        int childrenPageIndex;

        public DeliveryAgingTabbedPage(int childrenPageIndex)
        {
            Title = I18N.Current["Aging"];
            this.childrenPageIndex = childrenPageIndex;

            Children.Add(new DeliveryAgingPage(7)
            {
                Title = "7 " + I18N.Current["Day"]
            });

            Children.Add(new DeliveryAgingPage(14)
            {
                Title = "14 " + I18N.Current["Day"]
            });

            Children.Add(new DeliveryAgingPage(30)
            {
                Title = "30 " + I18N.Current["Day"]
            });

            // apply platform-specific styling to tabbed page
            if (Device.RuntimePlatform == Device.iOS)
            {
                BarTextColor = Color.Black;
                // Casts the application resource directly, so "NavigationText" must be registered
                // as a Color.
                BarIndicatorColor = (Color)Application.Current.Resources["NavigationText"];
                BarBackgroundColor = Color.White;

                BackgroundColor = Color.White;
            }
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            if (!hasInitialization)
            {
                hasInitialization = true;
            }

            // Runs on every appearance, so returning to the page resets the tab to the constructor
            // index.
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
                // Indexes at or beyond the tab count are ignored, so a message carrying 3 leaves
                // the current tab unchanged.
                if (index < Children.Count) CurrentPage = Children[index];
            });
        }

        public void UnSubscribeVisitTabbedPageChange()
        {
            MessagingService.Current.Unsubscribe<int>("SharedTabbedPageChanged");
        }
    }
}
