/*
 * Sets up the multi-select filter popup and builds, in code, the card used for each eBay site in
 * its site list. The card places a selection icon beside the bound EbaySite text inside a rounded
 * card view. Colours and font size come through GetStaticResource, which checks the page's
 * resources before the application's. The constructor loads the page's markup and then turns on
 * the iOS safe area.
 */
using PelvaLia.Controls;
using PelvaLia.Helpers;
using Rg.Plugins.Popup.Pages;
using Syncfusion.SfPullToRefresh.XForms;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using Application = Xamarin.Forms.Application;

namespace PelvaLia.Views.GlobalFilter
{
    /// <summary>
    /// Multiple select user and site filter view
    /// </summary>
    public partial class EbayUserAndSiteMultiSelectFilterPage : PopupPage
    { /// <summary>
        /// Instantiates multiple select user and site filter object
        /// </summary>
        public EbayUserAndSiteMultiSelectFilterPage()
        {
            InitializeComponent();
            // Applied after InitializeComponent; on iOS it keeps the popup's content inside the
            // safe area.
            On<Xamarin.Forms.PlatformConfiguration.iOS>().SetUseSafeArea(true);
        }

        /// <summary>
        /// Builds the template of an item in the site list
        /// </summary>
        private DataTemplate CreateEbaySiteItemTemplate()
        {
            // The method group serves as the factory, so every list row gets a fresh view from
            // CreateEbaySiteItemView.
            return new DataTemplate(CreateEbaySiteItemView);
        }

        /// <summary>
        /// Builds the card that shows a site with its selection icon
        /// </summary>
        private View CreateEbaySiteItemView()
        {
            var selectedImage = new Image
            {
                Margin = new Thickness(5, 0, 5, 0),
                HeightRequest = 16,
                WidthRequest = 16,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Center,
                Source = "ic_global_multipleselected.png"
            };

            var imageLayout = new StackLayout
            {
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.CenterAndExpand
            };
            imageLayout.Children.Add(selectedImage);

            var siteLabel = new Label
            {
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                TextColor = GetStaticResource<Color>("GlobalFilterUnSelectedTextColor"),
                FontSize = GetStaticResource<double>("DefaultFontSize")
            };
            siteLabel.SetBinding(Label.TextProperty, "EbaySite");

            var labelLayout = new StackLayout
            {
                HorizontalOptions = LayoutOptions.StartAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand
            };
            labelLayout.Children.Add(siteLabel);

            var contentLayout = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Spacing = 0
            };
            contentLayout.Children.Add(imageLayout);
            contentLayout.Children.Add(labelLayout);

            var card = new CustomCornerRadiusCardView
            {
                HeightRequest = 60,
                Margin = new Thickness(5, 5, 5, 5),
                VerticalOptions = LayoutOptions.Center,
                Padding = new Thickness(3),
                BackgroundColor = GetStaticResource<Color>("GlobalFilterUnSelectedBackgroundColor"),
                Content = contentLayout
            };

            var root = new StackLayout
            {
                VerticalOptions = LayoutOptions.Center
            };
            root.Children.Add(card);

            return root;
        }

        /// <summary>
        /// Looks up a resource in the page first, then in the application
        /// </summary>
        private T GetStaticResource<T>(string key)
        {
            if (Resources != null && Resources.TryGetValue(key, out var value))
            {
                // (T) unboxes, so the stored resource must be exactly of type T.
                return (T)value;
            }

            // The application dictionary's indexer throws KeyNotFoundException when the key is
            // missing there as well.
            return (T)Application.Current.Resources[key];
        }
    }
}
