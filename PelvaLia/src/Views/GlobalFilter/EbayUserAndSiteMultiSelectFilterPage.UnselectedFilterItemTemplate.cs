using PelvaLia.Controls;
using Rg.Plugins.Popup.Pages;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PelvaLia.Views.GlobalFilter
{
    /// <summary>
    /// This partial class is an extension of <see cref="PopupPage"/>. It is a Xaml view file for the popup contents.
    /// This class contains methods and functions to load, render and process the contents of the popup control.
    /// Each filter choice is rendered using a <see cref="DataTemplate"/>.
    /// </summary>
    /// <seealso cref="Rg.Plugins.Popup.Pages.PopupPage" />
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class EbayUserAndSiteMultiSelectFilterPage : PopupPage
    {
        /// <summary>
        /// Builds the template for a filter choice that is not selected: a card with the
        /// unselected icon followed by the choice's short name.
        /// </summary>
        private static DataTemplate CreateUnselectedFilterItemTemplate()
        {
            return new DataTemplate(() =>
            {
                var image = new Image
                {
                    Margin = new Thickness(10, 0, 10, 0),
                    HeightRequest = 16,
                    WidthRequest = 16,
                    VerticalOptions = LayoutOptions.Center,
                    HorizontalOptions = LayoutOptions.Center,
                    Source = "ic_global_multipleunselect.png"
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
                    VerticalOptions = LayoutOptions.CenterAndExpand
                };
                nameLabel.SetBinding(Label.TextProperty, "ShortName");
                nameLabel.SetDynamicResource(Label.TextColorProperty, "GlobalFilterUnSelectedTextColor");
                nameLabel.SetDynamicResource(Label.FontSizeProperty, "DefaultFontSize");

                var labelLayout = new StackLayout
                {
                    HorizontalOptions = LayoutOptions.StartAndExpand,
                    VerticalOptions = LayoutOptions.CenterAndExpand
                };
                labelLayout.Children.Add(nameLabel);

                var contentLayout = new StackLayout
                {
                    Orientation = StackOrientation.Horizontal,
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    HorizontalOptions = LayoutOptions.FillAndExpand
                };
                contentLayout.Children.Add(imageLayout);
                contentLayout.Children.Add(labelLayout);

                var card = new CustomCornerRadiusCardView
                {
                    HeightRequest = 60,
                    Margin = new Thickness(5, 5, 5, 5),
                    VerticalOptions = LayoutOptions.Center,
                    Padding = new Thickness(5)
                };
                card.SetDynamicResource(VisualElement.BackgroundColorProperty, "GlobalFilterUnSelectedBackgroundColor");
                card.Content = contentLayout;

                var root = new StackLayout
                {
                    VerticalOptions = LayoutOptions.Center
                };
                root.Children.Add(card);

                return root;
            });
        }
    }
}
