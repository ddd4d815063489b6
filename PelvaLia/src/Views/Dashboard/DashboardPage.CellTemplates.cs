/*
 * Builds templates for data grid cells and headers on the dashboard page. Every template wraps a
 * single right-aligned label in a padded stack layout. The cell templates bind the label text to a
 * named property of the row object, while the header template shows a fixed translated caption.
 * Font sizes come from ResourceDouble, which prefers the page's own resources and falls back to
 * the application's.
 */
using PelvaLia.Helpers;
using Syncfusion.SfDataGrid.XForms;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Syncfusion.Data.Extensions;
using Syncfusion.XForms.TabView;
using Syncfusion.XForms.Buttons;
using System.ComponentModel.DataAnnotations;
using System.Text.Json;
using PelvaLia.Controls;
using Syncfusion.SfChart.XForms;

using PelvaLia.ViewModels;

namespace PelvaLia.Views.Dashboard
{
    public partial class DashboardPage : CustomBaseContentPage
    {
        #region Templates
        DataTemplate EbaySiteCellTemplate()
        {
            // The factory runs each time the grid needs a new cell view, so every cell gets its
            // own label and layout. One shared view could not sit in two parents.
            return new DataTemplate(() =>
            {
                var label = new Label
                {
                    HorizontalTextAlignment = TextAlignment.End,
                    FontSize = ResourceDouble("DataGridCellTextSize"),
                    TextColor = Color.Black,
                    VerticalTextAlignment = TextAlignment.End,
                    VerticalOptions = LayoutOptions.CenterAndExpand
                };
                // The path is resolved against the row bound to the cell, so a property name that
                // does not match leaves the cell blank rather than throwing.
                label.SetBinding(Label.TextProperty, "EbaySite");

                var layout = new StackLayout
                {
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    HorizontalOptions = LayoutOptions.EndAndExpand,
                    Padding = new Thickness(5, 0, 10, 0)
                };
                layout.Children.Add(label);

                return layout;
            });
        }

        DataTemplate EndListingHeaderTemplate()
        {
            return new DataTemplate(() =>
            {
                var label = new Label
                {
                    HorizontalTextAlignment = TextAlignment.End,
                    Text = (string)new TranslateExtension { Text = "EndListing" }.ProvideValue(null),
                    FontSize = ResourceDouble("DataGridHeaderCellTextSize"),
                    FontAttributes = FontAttributes.Bold,
                    TextColor = new Color(0, 0.6, 0.8, 1),
                    VerticalTextAlignment = TextAlignment.End,
                    VerticalOptions = LayoutOptions.End
                };

                var layout = new StackLayout
                {
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    HorizontalOptions = LayoutOptions.EndAndExpand,
                    Padding = new Thickness(5, 0, 10, 0)
                };
                layout.Children.Add(label);

                return layout;
            });
        }

        DataTemplate BigGroupNameCellTemplate()
        {
            return new DataTemplate(() =>
            {
                var label = new Label
                {
                    HorizontalTextAlignment = TextAlignment.End,
                    FontSize = ResourceDouble("DataGridCellTextSize"),
                    TextColor = Color.Black,
                    VerticalTextAlignment = TextAlignment.End,
                    VerticalOptions = LayoutOptions.CenterAndExpand
                };
                // Same layout as EbaySiteCellTemplate; only the bound property differs.
                label.SetBinding(Label.TextProperty, "BigGroupName");

                var layout = new StackLayout
                {
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    HorizontalOptions = LayoutOptions.EndAndExpand,
                    Padding = new Thickness(5, 0, 10, 0)
                };
                layout.Children.Add(label);

                return layout;
            });
        }

        /// <summary>
        /// Page resources win over application resources for the same key. The unboxing cast throws
        /// if the stored value is not a double, so a value stored as an int would fail here.
        /// </summary>
        double ResourceDouble(string key)
        {
            if (Resources != null && Resources.TryGetValue(key, out var value))
                return (double)value;

            return (double)Application.Current.Resources[key];
        }
        #endregion
    }
}
