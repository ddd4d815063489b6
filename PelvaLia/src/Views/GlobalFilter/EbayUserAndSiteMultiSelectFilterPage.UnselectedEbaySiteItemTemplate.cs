/*
 * Builds the eBay site card in its unselected state for the multi-select filter popup, and defines
 * FindStaticResource, the lookup that the popup's code-built templates use for colours and sizes.
 * The card matches CreateEbaySiteItemView in layout, size and its EbaySite binding, and differs
 * only in showing the unselected icon. FindStaticResource checks the page's resources, then the
 * application's, and throws if neither has the key.
 */
using Xamarin.Forms.Xaml;

namespace PelvaLia.Views.GlobalFilter {
    using System.Collections.Generic;
    using System.Runtime.CompilerServices;
    using Xamarin.Forms;
    using PelvaLia.Controls;
    
    
    public partial class EbayUserAndSiteMultiSelectFilterPage : Rg.Plugins.Popup.Pages.PopupPage {

        private DataTemplate CreateEbaySiteUnselectedItemTemplate() {
            // The lambda runs once per list row, so every row gets its own label, image and card.
            return new DataTemplate(() => {
                var siteLabel = new Label {
                    HorizontalOptions = LayoutOptions.CenterAndExpand,
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    TextColor = (Color)FindStaticResource("GlobalFilterUnSelectedTextColor"),
                    FontSize = (double)FindStaticResource("DefaultFontSize")
                };
                siteLabel.SetBinding(Label.TextProperty, "EbaySite");

                var labelLayout = new StackLayout {
                    HorizontalOptions = LayoutOptions.StartAndExpand,
                    VerticalOptions = LayoutOptions.CenterAndExpand
                };
                labelLayout.Children.Add(siteLabel);

                var selectionImage = new Image {
                    Margin = new Thickness(5, 0, 5, 0),
                    HeightRequest = 16,
                    WidthRequest = 16,
                    VerticalOptions = LayoutOptions.Center,
                    HorizontalOptions = LayoutOptions.Center,
                    Source = ImageSource.FromFile("ic_global_multipleunselect.png")
                };

                var imageLayout = new StackLayout {
                    HorizontalOptions = LayoutOptions.Start,
                    VerticalOptions = LayoutOptions.CenterAndExpand
                };
                imageLayout.Children.Add(selectionImage);

                var contentLayout = new StackLayout {
                    Orientation = StackOrientation.Horizontal,
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    Spacing = 0
                };
                contentLayout.Children.Add(imageLayout);
                contentLayout.Children.Add(labelLayout);

                var card = new CustomCornerRadiusCardView {
                    HeightRequest = 60,
                    Margin = new Thickness(5, 5, 5, 5),
                    VerticalOptions = LayoutOptions.Center,
                    Padding = new Thickness(3),
                    BackgroundColor = (Color)FindStaticResource("GlobalFilterUnSelectedBackgroundColor"),
                    Content = contentLayout
                };

                var itemLayout = new StackLayout {
                    VerticalOptions = LayoutOptions.Center
                };
                itemLayout.Children.Add(card);

                return itemLayout;
            });
        }

        /// <summary>
        /// Lookup order is page resources first, then Application.Current's, with both the
        /// application and its dictionary null-checked. Unlike FindResource, which returns null on
        /// a miss, this throws KeyNotFoundException with the key in the message, so a missing
        /// resource fails at the point where it is requested.
        /// </summary>
        private object FindStaticResource(string key) {
            object value;
            if (Resources != null && Resources.TryGetValue(key, out value))
                return value;
            if (Application.Current != null && Application.Current.Resources != null && Application.Current.Resources.TryGetValue(key, out value))
                return value;
            throw new KeyNotFoundException("StaticResource not found for key " + key);
        }
    }
}
