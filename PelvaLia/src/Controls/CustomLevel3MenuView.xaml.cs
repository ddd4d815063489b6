/*
 * Builds a multi-row menu from a bound item list. Whenever MenuItemsSource changes, the holder is
 * cleared and refilled with horizontal StackLayout rows of CustomLevel3MenuItemView. Each item is
 * created with the current background color, title font size and title color. Those three
 * properties have no change callbacks here, so they should be set before the items source, because
 * changing them later does not rebuild the items. Tapping an item stores its index in the two-way
 * SelectedMenuItemIndex and then raises SelectedMenuItemIndexChanged with that index.
 */
using CarouselView.FormsPlugin.Abstractions;
using System;
using System.Collections;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PelvaLia.Controls
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class CustomLevel3MenuView : ContentView
	{
		public CustomLevel3MenuView()
		{
			InitializeComponent();
		}

		public static readonly BindableProperty MenuBackgroundColorProperty = BindableProperty.Create(nameof(MenuBackgroundColor), typeof(Color), typeof(CustomLevel3MenuView), Color.CornflowerBlue);
		public Color MenuBackgroundColor
		{
			set { SetValue(MenuBackgroundColorProperty, value); }
			get { return (Color)GetValue(MenuBackgroundColorProperty); }
		}

		public static readonly BindableProperty TitleFontSizeProperty = BindableProperty.Create(nameof(TitleFontSize), typeof(double), typeof(CustomTopMenuView), null);
		public double TitleFontSize
		{
			set { SetValue(TitleFontSizeProperty, value); }
			get { return (double)GetValue(TitleFontSizeProperty); }
		}

		public static readonly BindableProperty TitleFontColorProperty = BindableProperty.Create(nameof(TitleFontColor), typeof(Color), typeof(CustomTopMenuView), Color.Black);
		public Color TitleFontColor
		{
			set { SetValue(TitleFontColorProperty, value); }
			get { return (Color)GetValue(TitleFontColorProperty); }
		}

		/// <summary>
		/// Two-way by default, so an index set by a tap flows back to the bound source.
		/// </summary>
		public static readonly BindableProperty SelectedMenuItemIndexProperty = BindableProperty.Create(propertyName: nameof(SelectedMenuItemIndex),
					  returnType: typeof(int), declaringType: typeof(CustomLevel3MenuView), defaultValue: 0, defaultBindingMode: BindingMode.TwoWay);

		/// <summary>
		/// 索引
		/// </summary>
		public int SelectedMenuItemIndex
		{
			get
			{
				return (int)GetValue(SelectedMenuItemIndexProperty);
			}
			set
			{
				SetValue(SelectedMenuItemIndexProperty, value);
			}
		}

		/// <summary>
		/// Each change of this property triggers OnMenuItemsSourcePropertyChanged, which rebuilds
		/// every row from scratch.
		/// </summary>
		public static readonly BindableProperty MenuItemsSourceProperty = BindableProperty.Create(nameof(MenuItemsSource), typeof(IEnumerable), typeof(CustomLevel3MenuView), null, defaultBindingMode: BindingMode.TwoWay, propertyChanged: OnMenuItemsSourcePropertyChanged);
		public IEnumerable MenuItemsSource
		{
			set { SetValue(MenuItemsSourceProperty, value); }
			get { return (IEnumerable)GetValue(MenuItemsSourceProperty); }
		}

		static void OnMenuItemsSourcePropertyChanged(BindableObject bindable, object oldValue, object newValue)
		{
			// A null source only clears the holder and leaves SelectedMenuItemIndex unchanged.
			if (newValue != null)
			{
				(bindable as CustomLevel3MenuView).Level3MenuHolder.Children?.Clear();

				int defaultColumnCount = 4;
				int minItemWidth = 75;
				int widthMargin = 20;

				var list = (IEnumerable)newValue;
				var count = list.GetCount();
				// Columns fit the screen width in device-independent units, minus a margin, at 75
				// per item, capped at 4. For example, 1080 px at density 3 gives 360, then (360 -
				// 20) / 75 = 4.53, which truncates to 4.
				var columnCount = (int)((DeviceDisplay.MainDisplayInfo.Width / DeviceDisplay.MainDisplayInfo.Density - widthMargin) / minItemWidth);
				if (columnCount > defaultColumnCount)
				{
					columnCount = defaultColumnCount;
				}

				// Ceiling division: 10 items in 4 columns give 2 full rows plus 1 for the
				// remainder, so 3 rows.
				var rowCount = count / columnCount;
				if (count % columnCount > 0)
				{
					rowCount += 1;
				}

				var index = 0;
				for (var i = 0; i < rowCount; i++)
				{
					var horizontalLayout = new StackLayout();
					horizontalLayout.Orientation = StackOrientation.Horizontal;
					for (var j = 0; j < columnCount; j++)
					{
						index = i * columnCount + j;
						// Only the last row can be partly filled; with 10 items it holds indexes 8
						// and 9.
						if (index < count)
						{
							var header = new CustomLevel3MenuItemView(list.GetItem(index).ToString(), index, (bindable as CustomLevel3MenuView).MenuBackgroundColor, (bindable as CustomLevel3MenuView).TitleFontSize, (bindable as CustomLevel3MenuView).TitleFontColor);
							// The index is set before the event is raised, so handlers that read
							// SelectedMenuItemIndex already see the tapped value.
							header.MenuItemClicked += (sender, args) =>
							{
								(bindable as CustomLevel3MenuView).SelectedMenuItemIndex = (sender as CustomLevel3MenuItemView).MenuItemIndex;
								(bindable as CustomLevel3MenuView).SendSelectedTabIndexChangedEvent();
							};
							horizontalLayout.Children.Add(header);
						}
					}
					(bindable as CustomLevel3MenuView).Level3MenuHolder.Children.Add(horizontalLayout);
				}

				// A selection left over from a longer list is reset to the first item once the new
				// list is shorter.
				if ((bindable as CustomLevel3MenuView).SelectedMenuItemIndex >= count)
				{
					(bindable as CustomLevel3MenuView).SelectedMenuItemIndex = 0;
				}
			}
			else
			{
				(bindable as CustomLevel3MenuView).Level3MenuHolder.Children?.Clear();
			}
		}

		public event EventHandler<SelectedMenuItemIndexEventArgs> SelectedMenuItemIndexChanged;
		/// <summary>
		/// The args carry the current SelectedMenuItemIndex, so this must run after that property
		/// is updated.
		/// </summary>
		void SendSelectedTabIndexChangedEvent()
		{
			SelectedMenuItemIndexEventArgs args = new SelectedMenuItemIndexEventArgs();
			args.SelectedMenuItemIndex = SelectedMenuItemIndex;
			SelectedMenuItemIndexChanged?.Invoke(this, args);
		}
	}

	public class SelectedMenuItemIndexEventArgs : EventArgs
	{
		public int SelectedMenuItemIndex { set; get; }
	}
}
