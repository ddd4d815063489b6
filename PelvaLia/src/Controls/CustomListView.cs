/*
 * Extends Syncfusion's SfListView with three prebuilt 50-high StackLayouts. Each holds one
 * centered label styled with the application's DescriptionTextLabelStyle. The labels read "no
 * more", "no content yet" and "load failed, tap to retry".
 */
using Syncfusion.ListView.XForms;
using Xamarin.Forms;

namespace PelvaLia.Controls
{
	public class CustomListView : SfListView
	{
		StackLayout errorPage;
		StackLayout endPage;
		StackLayout nodataPage;

		/// <summary>
		/// The style is read from Application.Current.Resources inside the constructor, so the
		/// application and that resource must already exist when the list view is created.
		/// </summary>
		public CustomListView()
		{
			endPage = new StackLayout()
			{
				HeightRequest = 50,
				HorizontalOptions = LayoutOptions.CenterAndExpand,
				Children =
				{
					new Label
					{
						Text = "没有更多了",
						Style = Application.Current.Resources["DescriptionTextLabelStyle"] as Style,
						VerticalOptions = LayoutOptions.CenterAndExpand
					},
				}
			};

			nodataPage = new StackLayout()
			{
				HeightRequest = 50,
				HorizontalOptions = LayoutOptions.CenterAndExpand,
				Children =
				{
					new Label
					{
						Text = "还没有内容",
						Style = Application.Current.Resources["DescriptionTextLabelStyle"] as Style,
						VerticalOptions = LayoutOptions.CenterAndExpand
					},
				}
			};

			errorPage = new StackLayout()
			{
				HeightRequest = 50,
				HorizontalOptions = LayoutOptions.CenterAndExpand,
				Children =
				{
					new Label
					{
						Text = "加载失败，点击重试",
						Style = Application.Current.Resources["DescriptionTextLabelStyle"] as Style,
						VerticalOptions = LayoutOptions.CenterAndExpand
					},
				}
			};
		}
	}
}
