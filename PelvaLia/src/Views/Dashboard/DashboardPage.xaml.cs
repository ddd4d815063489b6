/*
 * Defines two code-built DataTemplates for the Dashboard's fund list. One builds a bold,
 * translated "NewOrder" header; the other builds cells bound to Name. Both wrap a right-aligned
 * Label in a StackLayout padded 5 on the left and 10 on the right, the same shape that
 * CreateCellLayout builds.
 */
using System;
using I18NPortable;
using PelvaLia.Controls;
using PelvaLia.Helpers;
using Xamarin.Forms;

namespace PelvaLia.Views.Dashboard
{
    public partial class DashboardPage : CustomBaseContentPage
    {
    }

    //Custom template for listview availble funds
    public class AvailableFundsDataTemplate : DataTemplate
    {

        public AvailableFundsDataTemplate() : base(() =>
        {
            var label1 = new Label() { Text = "NewOrder".Translate(), HorizontalTextAlignment = Xamarin.Forms.TextAlignment.End, FontSize = Convert.ToDouble(Application.Current.Resources["DataGridHeaderCellTextSize"]), FontAttributes = FontAttributes.Bold, TextColor = Color.FromRgb(0, 153, 204), VerticalTextAlignment = TextAlignment.End, VerticalOptions = LayoutOptions.End };
            var stackWeek1 = new StackLayout { VerticalOptions = LayoutOptions.CenterAndExpand, HorizontalOptions = LayoutOptions.EndAndExpand, Padding = new Thickness(5, 0, 10, 0), Children = { label1 } };
            return stackWeek1;
        })
        {
        }
    }

    //Custom template for listview total available funds
    public class GeneralAvailableFundsDataTemplate : DataTemplate
    {

        public GeneralAvailableFundsDataTemplate() : base(() =>
        {
            var label = new Label() { HorizontalTextAlignment = Xamarin.Forms.TextAlignment.End, FontSize = Convert.ToDouble(Application.Current.Resources["DataGridCellTextSize"]), TextColor = Color.Black, VerticalTextAlignment = TextAlignment.End, VerticalOptions = LayoutOptions.CenterAndExpand };
            // Bound to Name on each row's item; the header template above has no binding.
            label.SetBinding(Label.TextProperty, "Name");
            var stackWeek = new StackLayout { VerticalOptions = LayoutOptions.CenterAndExpand, HorizontalOptions = LayoutOptions.EndAndExpand, Padding = new Thickness(5, 0, 10, 0), Children = { label } };
            return stackWeek;
        })
        {
        }
    }


}
