/*
 * Builds the unselected card for list items bound to Name in the multi-select filter popup: an
 * unselected icon next to the name inside a rounded card view. CreateUnselectedItemTemplate passes
 * CreateUnselectedItemView to a DataTemplate as its factory. Colours and font size come through
 * FindResource, which checks the page's resources before the application's and returns null
 * instead of throwing when the key is absent.
 */
using PelvaLia.Controls;
using PelvaLia.Helpers;
using PelvaLia.Services;
using PelvaLia.ViewModels.GlobalFilter;
using Rg.Plugins.Popup.Pages;
using Syncfusion.ListView.XForms;
using Syncfusion.XForms.TabView;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.Xaml;

namespace PelvaLia.Views.GlobalFilter
{
    public partial class EbayUserAndSiteMultiSelectFilterPage : PopupPage
    {
        // Template for an entry that is not selected.
        private DataTemplate CreateUnselectedItemTemplate()
        {
            // The method group is called for each row, so no views are shared between rows.
            return new DataTemplate(CreateUnselectedItemView);
        }

        private object CreateUnselectedItemView()
        {
            var nameLabel = new Label
            {
                HorizontalOptions = LayoutOptions.StartAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                TextColor = (Color)FindResource("GlobalFilterUnSelectedTextColor"),
                FontSize = (double)FindResource("DefaultFontSize")
            };
            // An explicit Binding with a path is equivalent to passing the path string; the row
            // item must expose Name.
            nameLabel.SetBinding(Label.TextProperty, new Binding("Name"));

            var nameLayout = new StackLayout
            {
                HorizontalOptions = LayoutOptions.StartAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand
            };
            nameLayout.Children.Add(nameLabel);

            var icon = new Image
            {
                Margin = new Thickness(10, 0, 10, 0),
                HeightRequest = 16,
                WidthRequest = 16,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Center,
                Source = ImageSource.FromFile("ic_global_multipleunselect.png")
            };

            var iconLayout = new StackLayout
            {
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.CenterAndExpand
            };
            iconLayout.Children.Add(icon);

            var contentLayout = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            contentLayout.Children.Add(iconLayout);
            contentLayout.Children.Add(nameLayout);

            var card = new CustomCornerRadiusCardView
            {
                HeightRequest = 60,
                Margin = new Thickness(5, 5, 5, 5),
                VerticalOptions = LayoutOptions.Center,
                Padding = new Thickness(5),
                BackgroundColor = (Color)FindResource("GlobalFilterUnSelectedBackgroundColor"),
                Content = contentLayout
            };

            var root = new StackLayout
            {
                VerticalOptions = LayoutOptions.Center
            };
            root.Children.Add(card);

            return root;
        }

        private object FindResource(string key)
        {
            // A value found in the page's resources wins over one with the same key in the
            // application.
            if (Resources != null && Resources.TryGetValue(key, out var value))
                return value;

            if (Application.Current != null && Application.Current.Resources.TryGetValue(key, out value))
                return value;

            return null;
        }
    }
}
