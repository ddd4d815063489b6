/*
 * Builds, in code, the unselected card for listing-type entries in the multi-select filter popup:
 * an unselected icon beside the item's bound Name inside a rounded card view. It returns the
 * finished StackLayout directly, so a caller can use it as a DataTemplate factory or place it by
 * hand. Colours and font size come from FindStaticResource.
 */
using PelvaLia.Controls;
using Xamarin.Forms;

namespace PelvaLia.Views.GlobalFilter
{
    public partial class EbayUserAndSiteMultiSelectFilterPage : global::Rg.Plugins.Popup.Pages.PopupPage {

        private StackLayout LoadUnselectedListingTypeItemTemplate()
        {
            // Icon margins of 10 match the other Name and ShortName cards; the site cards use 5.
            var image = new Image
            {
                Margin = new Thickness(10, 0, 10, 0),
                HeightRequest = 16,
                WidthRequest = 16,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Center,
                Source = ImageSource.FromFile("ic_global_multipleunselect.png")
            };

            var imageLayout = new StackLayout
            {
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.CenterAndExpand
            };
            imageLayout.Children.Add(image);

            var nameLabel = new Label
            {
                HorizontalOptions = LayoutOptions.StartAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                TextColor = (Color)FindStaticResource("GlobalFilterUnSelectedTextColor"),
                FontSize = (double)FindStaticResource("DefaultFontSize")
            };
            nameLabel.SetBinding(Label.TextProperty, "Name");

            var nameLayout = new StackLayout
            {
                HorizontalOptions = LayoutOptions.StartAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand
            };
            nameLayout.Children.Add(nameLabel);

            var rowLayout = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            rowLayout.Children.Add(imageLayout);
            rowLayout.Children.Add(nameLayout);

            var card = new CustomCornerRadiusCardView
            {
                HeightRequest = 55,
                Margin = new Thickness(5, 5, 5, 5),
                VerticalOptions = LayoutOptions.Center,
                Padding = new Thickness(5),
                BackgroundColor = (Color)FindStaticResource("GlobalFilterUnSelectedBackgroundColor"),
                Content = rowLayout
            };

            var container = new StackLayout
            {
                VerticalOptions = LayoutOptions.Center
            };
            container.Children.Add(card);

            return container;
        }
    }
}
