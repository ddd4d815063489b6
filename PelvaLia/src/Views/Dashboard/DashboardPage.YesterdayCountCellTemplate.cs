/*
 * Builds each "yesterday" count cell of the Dashboard grid in code. The cell is a one-column Grid:
 * its stretchable top row holds the bound count text, and its fixed 15-unit bottom row holds a
 * growth icon and growth-rate text. Every value comes from bindings on the row's item. The count's
 * font size follows the DataGridCellTextSize resource dynamically.
 */
using Xamarin.Forms;

namespace PelvaLia.Views.Dashboard
{
    public partial class DashboardPage
    {
        private sealed partial class YesterdayCountCell
        {
            internal object LoadDataTemplate()
            {
                var grid = new Grid();
                // With RowSpacing 0, the growth row sits directly under the count. The star row
                // takes whatever height the cell has left after the 15 units.
                grid.RowSpacing = 0d;
                grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1d, GridUnitType.Star) });
                grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(15d) });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1d, GridUnitType.Star) });

                var countLayout = new StackLayout
                {
                    Padding = new Thickness(10d, 0d, 0d, 0d),
                    VerticalOptions = LayoutOptions.EndAndExpand,
                };
                Grid.SetRow(countLayout, 0);
                Grid.SetColumn(countLayout, 0);

                var countLabel = new Label
                {
                    HorizontalTextAlignment = TextAlignment.Start,
                    TextColor = Color.Black,
                    VerticalTextAlignment = TextAlignment.End,
                    VerticalOptions = LayoutOptions.End,
                };
                countLabel.SetBinding(Label.TextProperty, "YesterdayCountFormat");
                // This is a dynamic resource, so the size updates if DataGridCellTextSize changes
                // after the cell is built.
                countLabel.SetDynamicResource(Label.FontSizeProperty, "DataGridCellTextSize");
                countLayout.Children.Add(countLabel);
                grid.Children.Add(countLayout);

                var growthLayout = new StackLayout
                {
                    Spacing = 0d,
                    Padding = new Thickness(10d, 0d, 0d, 0d),
                    Orientation = StackOrientation.Horizontal,
                };
                Grid.SetRow(growthLayout, 1);
                Grid.SetColumn(growthLayout, 0);

                var growthImage = new Image
                {
                    Margin = new Thickness(0d),
                    HorizontalOptions = LayoutOptions.Start,
                    HeightRequest = 10d,
                    WidthRequest = 10d,
                };
                // The 10 × 10 image fits inside the 15-unit row.
                growthImage.SetBinding(Image.SourceProperty, "YesterdayCountGrowthRateImage");
                growthLayout.Children.Add(growthImage);

                var growthLabel = new Label
                {
                    HorizontalOptions = LayoutOptions.Start,
                    FontSize = 8d,
                    Margin = new Thickness(2d, 0d, 0d, 0d),
                    VerticalTextAlignment = TextAlignment.Center,
                    VerticalOptions = LayoutOptions.Center,
                };
                growthLabel.SetBinding(Label.TextProperty, "YesterdayCountGrowthRate");
                // Text and colour are bound separately, so the row item decides the colour of the
                // growth rate.
                growthLabel.SetBinding(Label.TextColorProperty, "YesterdayCountGrowthRateColor");
                growthLayout.Children.Add(growthLabel);
                grid.Children.Add(growthLayout);

                return grid;
            }
        }

        private sealed partial class io
        {
            internal object[] parentValues;
            internal DashboardPage root;
        }
    }
}
