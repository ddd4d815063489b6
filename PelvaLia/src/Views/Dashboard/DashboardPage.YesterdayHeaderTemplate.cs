/*
 * Builds the Dashboard grid's "Yesterday" column header in code: a left-aligned, translated Label
 * wrapped in a StackLayout with 10 units of left padding.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using PelvaLia.Helpers;
using PelvaLia.Services;
using PelvaLia.Controls;
using Xamarin.Forms.PlatformConfiguration;
using PelvaLia.Models;
using Syncfusion.XForms.ComboBox;

namespace PelvaLia.Views.Dashboard
{
    public partial class DashboardPage : CustomBaseContentPage
    {
        private DataTemplate CreateYesterdayHeaderTemplate()
        {
            return new DataTemplate(() =>
            {
                var label = new Label
                {
                    HorizontalTextAlignment = TextAlignment.Start,
                    Text = (string)new TranslateExtension { Text = "Yesterday" }.ProvideValue(null),
                    TextColor = Color.Black,
                    VerticalTextAlignment = TextAlignment.End,
                    VerticalOptions = LayoutOptions.End
                };
                // Unlike the listing headers, this font size follows DataGridHeaderCellTextSize
                // dynamically rather than being read once.
                label.SetDynamicResource(Label.FontSizeProperty, "DataGridHeaderCellTextSize");

                var layout = new StackLayout
                {
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    HorizontalOptions = LayoutOptions.StartAndExpand,
                    Padding = new Thickness(10, 0, 0, 0)
                };
                layout.Children.Add(label);

                return layout;
            });
        }
    }
}
