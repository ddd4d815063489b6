/*
 * Shows a carriers page and a shipping-method page as top tabs and opens on the tab chosen by the
 * caller. While on screen, it listens for "SharedTabbedPageChanged" integer messages and switches
 * to the tab at that index. It stops listening when it disappears.
 */
using System;

using I18NPortable;
using FormsToolkit;
using Naxam.Controls.Forms;
using PelvaLia.ViewModels.Analysis.Delivery.User;
using Xamarin.Forms;

namespace PelvaLia.Views.Analysis.Delivery.User
{
    public class DeliveryUserTabbedPage : TopTabbedPage
    {
        private bool hasInitialization = false;
        /// <summary>
        /// Must be 0 or 1, because OnAppearing indexes Children with it directly.
        /// </summary>
        private int childrenPageIndex;
        public DeliveryUserTabbedPage(int childrenPageIndex)
        {
            Title = I18N.Current["EbayUser"];
            this.childrenPageIndex = childrenPageIndex;
            Children.Add(new DeliveryUserCarrierPage { Title = I18N.Current["Carriers"] });
            Children.Add(new DeliveryUserShippingPage { Title = I18N.Current["ShippingMethod"] });
            if (Device.RuntimePlatform == "iOS")
            {
                BarTextColor = Color.Black;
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
            // This runs on every appearance, so coming back to the page resets it to the
            // constructor's tab, not the last tab the user picked.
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
            MessagingService.Current.Subscribe<int>("SharedTabbedPageChanged",
                (m, index) =>
                {
                    // Indexes of 2 or more are ignored, because there are only two tabs.
                    if (index < Children.Count)
                    {
                        CurrentPage = Children[index];
                    }
                });
        }

        public void UnSubscribeVisitTabbedPageChange()
        {
            // OnDisappearing calls this, so messages sent while another page is showing leave this
            // page's tab unchanged.
            MessagingService.Current.Unsubscribe<int>("SharedTabbedPageChanged");
        }
    }
}
