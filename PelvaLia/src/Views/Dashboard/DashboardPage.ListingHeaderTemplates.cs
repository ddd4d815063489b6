/*
 * Builds the Dashboard page's listing-grid header and group-name cells in code. Each
 * Create…Template method returns a DataTemplate whose factory builds one right-aligned Label and
 * passes it to CreateCellLayout, which wraps every label the same way. Font sizes come from
 * GetResourceValue, which checks the page's own resources before the application's.
 */
using PelvaLia.Controls;
using PelvaLia.Helpers;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PelvaLia.Views.Dashboard
{
	public partial class DashboardPage : CustomBaseContentPage
	{
		/// <summary>
		/// Same colour as Color.FromRgb(0, 153, 204) in AvailableFundsDataTemplate: 0x00 = 0, 0x99
		/// = 153, 0xCC = 204.
		/// </summary>
		private static readonly Color ListingHeaderTextColor = Color.FromHex("#0099CC");

		private DataTemplate CreateNewListingHeaderTemplate()
		{
			// The factory runs for every cell the grid creates, so each header gets its own Label
			// and layout instead of sharing one view.
			return new DataTemplate(() => CreateListingHeaderLayout("NewListing"));
		}

		private DataTemplate CreateOnlineListingHeaderTemplate()
		{
			return new DataTemplate(() => CreateListingHeaderLayout("OnlineListing"));
		}

		private DataTemplate CreateBigGroupNameCellTemplate()
		{
			return new DataTemplate(() =>
			{
				Label label = new Label
				{
					HorizontalTextAlignment = TextAlignment.End,
					FontSize = GetResourceValue<double>("DataGridCellTextSize"),
					TextColor = Color.Black,
					VerticalTextAlignment = TextAlignment.End,
					VerticalOptions = LayoutOptions.CenterAndExpand
				};
				label.SetBinding(Label.TextProperty, "BigGroupName");
				return CreateCellLayout(label);
			});
		}

		private StackLayout CreateListingHeaderLayout(string translationKey)
		{
			TranslateExtension translate = new TranslateExtension();
			translate.Text = translationKey;
			Label label = new Label
			{
				HorizontalTextAlignment = TextAlignment.End,
				Text = (string)((IMarkupExtension)translate).ProvideValue(null),
				FontSize = GetResourceValue<double>("DataGridHeaderCellTextSize"),
				FontAttributes = FontAttributes.Bold,
				TextColor = ListingHeaderTextColor,
				VerticalTextAlignment = TextAlignment.End,
				VerticalOptions = LayoutOptions.End
			};
			return CreateCellLayout(label);
		}

		private static StackLayout CreateCellLayout(Label label)
		{
			// Padding 5 on the left and 10 on the right, with EndAndExpand, keeps the text against
			// the right edge of the cell.
			StackLayout layout = new StackLayout
			{
				VerticalOptions = LayoutOptions.CenterAndExpand,
				HorizontalOptions = LayoutOptions.EndAndExpand,
				Padding = new Thickness(5d, 0d, 10d, 0d)
			};
			layout.Children.Add(label);
			return layout;
		}

		private T GetResourceValue<T>(string key)
		{
			if (Resources != null && Resources.TryGetValue(key, out object value))
			{
				// (T) unboxes here, so the stored value must be exactly of type T; a resource
				// stored as an int and read as double throws InvalidCastException.
				return (T)value;
			}
			return (T)Application.Current.Resources[key];
		}
	}
}
