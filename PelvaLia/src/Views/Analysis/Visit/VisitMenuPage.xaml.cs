/*
 * Shows a popup menu of localized analysis categories. Picking one broadcasts its index as a
 * "SharedTabbedPageChanged" message and then closes the popup, while the close button just closes
 * it.
 */
using System;
using System.Collections.Generic;
using FormsToolkit;
using I18NPortable;
using PelvaLia.Controls;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PelvaLia.Views.Analysis.Visit
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class VisitMenuPage
    {
        public VisitMenuPage()
        {
            InitializeComponent();


            // Order matters: a label's position in this list is the index sent in the message, so
            // reordering or inserting entries changes what receivers get.
            var menuItemsSource = new List<string>
            {
                I18N.Current["PeriodTime"],
                I18N.Current["Countries"],
                I18N.Current["Devices"],
                I18N.Current["OS"],
                I18N.Current["Browsers"],
                I18N.Current["Platform"]
            };

            listingCustomLevel3MenuView.MenuItemsSource = menuItemsSource;
        }

        async void OnCloseClicked(object sender, EventArgs e)
        {
            await PopupNavigation.Instance.PopAsync(true);
        }

        private async void OnSelectedMenuItemIndexChanged(object sender, SelectedMenuItemIndexEventArgs e)
        {
            // The message goes out before the popup is popped, so the index is delivered even
            // though the popup then closes.
            MessagingService.Current.SendMessage("SharedTabbedPageChanged", e.SelectedMenuItemIndex);
            await PopupNavigation.Instance.PopAsync(true);
        }

    }
}
