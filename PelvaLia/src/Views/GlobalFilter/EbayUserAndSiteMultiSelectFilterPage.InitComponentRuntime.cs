/*
 * Wires the multi-select filter popup to its markup at run time and builds the unselected card for
 * the eBay user list. __InitComponentRuntime loads this type's XAML onto the page. It then
 * resolves the named elements into the page's fields: the tab view and its tabs, the select-all
 * check boxes and lists, the radio groups and buttons, and the currency combo box.
 * LoadUnselectedItemTemplate builds a rounded card with the unselected icon beside the bound
 * ShortName, taking colours and font size from FindStaticResource.
 */
using Rg.Plugins.Popup.Pages;
using System.CodeDom.Compiler;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using PelvaLia.Controls;
using Syncfusion.XForms.TabView;
using Syncfusion.SfPullToRefresh.XForms;
using Syncfusion.ListView.XForms;
using Syncfusion.XForms.Buttons;
using Syncfusion.XForms.ComboBox;
using PelvaLia.Helpers;

namespace PelvaLia.Views.GlobalFilter
{
    public partial class EbayUserAndSiteMultiSelectFilterPage : PopupPage
    {
private void __InitComponentRuntime()
{
// This must run first, because FindByName can only find names that loading the markup has
// registered on the page.
Xamarin.Forms.Xaml.Extensions.LoadFromXaml(this, typeof(EbayUserAndSiteMultiSelectFilterPage));
// Each string must match the element's x:Name in the markup exactly, including as-written names
// such as tabOrther. The order of the lookups does not matter.
tabView = this.FindByName<global::Syncfusion.XForms.TabView.SfTabView>("tabView");
tabEbayUser = this.FindByName<global::Syncfusion.XForms.TabView.SfTabItem>("tabEbayUser");
ebayUserSelectAllCheckBox = this.FindByName<global::Syncfusion.XForms.Buttons.SfCheckBox>("ebayUserSelectAllCheckBox");
listViewEbayUser = this.FindByName<global::Syncfusion.ListView.XForms.SfListView>("listViewEbayUser");
tabEbaySite = this.FindByName<global::Syncfusion.XForms.TabView.SfTabItem>("tabEbaySite");
ebaySiteSelectAllCheckBox = this.FindByName<global::Syncfusion.XForms.Buttons.SfCheckBox>("ebaySiteSelectAllCheckBox");
listViewEbaySite = this.FindByName<global::Syncfusion.ListView.XForms.SfListView>("listViewEbaySite");
tabListingType = this.FindByName<global::Syncfusion.XForms.TabView.SfTabItem>("tabListingType");
ListingTypeSelectAllCheckBox = this.FindByName<global::Syncfusion.XForms.Buttons.SfCheckBox>("ListingTypeSelectAllCheckBox");
listViewListingType = this.FindByName<global::Syncfusion.ListView.XForms.SfListView>("listViewListingType");
tabOrther = this.FindByName<global::Syncfusion.XForms.TabView.SfTabItem>("tabOrther");
stackLayoutOrderGroup = this.FindByName<global::Xamarin.Forms.StackLayout>("stackLayoutOrderGroup");
radioOrderGroup = this.FindByName<global::Syncfusion.XForms.Buttons.SfRadioGroup>("radioOrderGroup");
radioOrder = this.FindByName<global::Syncfusion.XForms.Buttons.SfRadioButton>("radioOrder");
radioPackage = this.FindByName<global::Syncfusion.XForms.Buttons.SfRadioButton>("radioPackage");
stackLayoutListingTypeGroup = this.FindByName<global::Xamarin.Forms.StackLayout>("stackLayoutListingTypeGroup");
radioListingTypeGroup = this.FindByName<global::Syncfusion.XForms.Buttons.SfRadioGroup>("radioListingTypeGroup");
radioNewListing = this.FindByName<global::Syncfusion.XForms.Buttons.SfRadioButton>("radioNewListing");
radioEndListing = this.FindByName<global::Syncfusion.XForms.Buttons.SfRadioButton>("radioEndListing");
radioGTC = this.FindByName<global::Syncfusion.XForms.Buttons.SfRadioButton>("radioGTC");
stackLayoutCurrency = this.FindByName<global::Xamarin.Forms.StackLayout>("stackLayoutCurrency");
comboBoxCurrency = this.FindByName<global::Syncfusion.XForms.ComboBox.SfComboBox>("comboBoxCurrency");
}

        /// <summary>
        /// Returns a new view on each call, so it can serve as a DataTemplate factory; the row item
        /// must expose ShortName.
        /// </summary>
        private View LoadUnselectedItemTemplate()
        {
            var root = new StackLayout
            {
                VerticalOptions = LayoutOptions.Center
            };

            var card = new CustomCornerRadiusCardView
            {
                HeightRequest = 55d,
                Margin = new Thickness(5d, 5d, 5d, 5d),
                VerticalOptions = LayoutOptions.Center,
                Padding = new Thickness(5d),
                BackgroundColor = (Color)FindStaticResource("GlobalFilterUnSelectedBackgroundColor")
            };

            var content = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };

            var iconLayout = new StackLayout
            {
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.CenterAndExpand
            };
            var icon = new Image
            {
                Margin = new Thickness(10d, 0d, 10d, 0d),
                HeightRequest = 16d,
                WidthRequest = 16d,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Center,
                Source = ImageSource.FromFile("ic_global_multipleunselect.png")
            };
            iconLayout.Children.Add(icon);
            content.Children.Add(iconLayout);

            var textLayout = new StackLayout
            {
                HorizontalOptions = LayoutOptions.StartAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand
            };
            var nameLabel = new Label
            {
                HorizontalOptions = LayoutOptions.StartAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                TextColor = (Color)FindStaticResource("GlobalFilterUnSelectedTextColor"),
                FontSize = (double)FindStaticResource("DefaultFontSize")
            };
            nameLabel.SetBinding(Label.TextProperty, "ShortName");
            textLayout.Children.Add(nameLabel);
            content.Children.Add(textLayout);

            card.Content = content;
            root.Children.Add(card);
            return root;
        }
}
}
