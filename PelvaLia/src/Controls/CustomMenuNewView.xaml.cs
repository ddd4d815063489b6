/*
 * Builds a menu of grouped, tappable items inside MenuHolder, laid out in rows of four. The whole
 * layout is rebuilt each time MenuItemsSource is assigned. Each group gets an optional bold
 * heading and a stack of horizontal rows of CustomMenuItemNewView. Each item receives this view's
 * background colour, title font size and title colour when it is created. Those styling properties
 * are read only during the rebuild, so they must be set before MenuItemsSource to take effect.
 * SelectedMenuItemIndex is pulled back to 0 during the rebuild when it falls outside the items.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using CarouselView.FormsPlugin.Abstractions;
using PelvaLia.Models.System;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PelvaLia.Controls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CustomMenuNewView : ContentView
    {
        public static readonly BindableProperty MenuBackgroundColorProperty = BindableProperty.Create("MenuBackgroundColor", typeof(Color),
                                                                                typeof(CustomMenuNewView), Color.CornflowerBlue);
        public static readonly BindableProperty TitleFontSizeProperty = BindableProperty.Create("TitleFontSize", typeof(double),
                                                                                typeof(CustomTopMenuView), null);
        public static readonly BindableProperty TitleFontColorProperty = BindableProperty.Create("TitleFontColor", typeof(Color),
                                                                                typeof(CustomTopMenuView), Color.Black);
        /// <summary>
        /// Two-way, so a reset made during the rebuild flows back to a bound source.
        /// </summary>
        public static readonly BindableProperty SelectedMenuItemIndexProperty = BindableProperty.Create("SelectedMenuItemIndex", typeof(int),
                                                                                typeof(CustomMenuNewView), 0, BindingMode.TwoWay);
        /// <summary>
        /// Assigning a new value triggers OnMenuItemsSourcePropertyChanged, which rebuilds every
        /// row. Changing the list in place, or assigning the same list instance again, counts as no
        /// change and leaves the layout as it was.
        /// </summary>
        public static readonly BindableProperty MenuItemsSourceProperty = BindableProperty.Create("MenuItemsSource", typeof(IEnumerable),
                                                                                typeof(CustomMenuNewView), default(IEnumerable),
                                                                                BindingMode.TwoWay, propertyChanged: OnMenuItemsSourcePropertyChanged);

        public Color MenuBackgroundColor
        {
            get => (Color)GetValue(MenuBackgroundColorProperty);
            set => SetValue(MenuBackgroundColorProperty, value);
        }

        public double TitleFontSize
        {
            get => (double)GetValue(TitleFontSizeProperty);
            set => SetValue(TitleFontSizeProperty, value);
        }

        public Color TitleFontColor
        {
            get => (Color)GetValue(TitleFontColorProperty);
            set => SetValue(TitleFontColorProperty, value);
        }

        public int SelectedMenuItemIndex
        {
            get => (int)GetValue(SelectedMenuItemIndexProperty);
            set => SetValue(SelectedMenuItemIndexProperty, value);
        }

        public IEnumerable MenuItemsSource
        {
            get => (IEnumerable)GetValue(MenuItemsSourceProperty);
            set => SetValue(MenuItemsSourceProperty, value);
        }

        public CustomMenuNewView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Clears MenuHolder and rebuilds it from the new value, which is treated as a
        /// List&lt;MenuGroupNewEntity&gt;. A null value just empties the menu.
        /// </summary>
        private static void OnMenuItemsSourcePropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var menuView = (bindable as CustomMenuNewView);

            if (newValue != null)
            {
                // Old content is removed first, so a new source replaces the previous menu instead
                // of adding to it.
                menuView.MenuHolder.Children?.Clear();

                const int columnCount = 4;
                const int defaultPadding = 24;

                (newValue as List<MenuGroupNewEntity>).ForEach(menuGroup =>
                {
                    // Groups with a null or empty name get no heading but still get their item
                    // rows.
                    if (!string.IsNullOrEmpty(menuGroup.MenuGroupName))
                    {
                        StackLayout menuGroupHolder = new StackLayout()
                        {
                            VerticalOptions = LayoutOptions.CenterAndExpand,
                            HorizontalOptions = LayoutOptions.FillAndExpand,
                            Padding = new Thickness(10,15,0,0),
                            Spacing = 0
                        };

                        Label menuGroupNameLabel = new Label()
                        {
                            FontSize = 14,
                            TextColor = (Color)Xamarin.Forms.Application.Current.Resources["DefaultTextColor"],
                            FontAttributes = FontAttributes.Bold,
                            Text = menuGroup.MenuGroupName
                        };
                        menuGroupHolder.Children.Add(menuGroupNameLabel);
                        menuView.MenuHolder.Children.Add(menuGroupHolder);
                    }
                    StackLayout menuGroupItemHolder = new StackLayout()
                    {
                        VerticalOptions = LayoutOptions.CenterAndExpand,
                        Spacing = 0
                    };

                    int menuItemCount = menuGroup.MenuItemList.GetCount();
                    // Column width in device-independent units: the screen width in pixels is
                    // divided by density, reduced by the padding, and split across four columns.
                    // For example, 1080 px at density 3 gives (360 - 24) / 4 = 84.
                    double menuItemWidth = ((Xamarin.Essentials.DeviceDisplay.MainDisplayInfo.Width / Xamarin.Essentials.DeviceDisplay.MainDisplayInfo.Density) - defaultPadding) / columnCount;
                    // Ceiling division. For example, 10 items give 10 / 4 = 2 full rows, plus one
                    // more for the remainder of 2, so 3 rows, with the last row holding only 2
                    // items.
                    int numberOfRows = menuItemCount / columnCount;
                    if (menuItemCount % columnCount > 0)
                    {
                        numberOfRows++;
                    }
                    int currentIndex = 0;
                    for (int rowIndex = 0; rowIndex < numberOfRows; rowIndex++)
                    {
                        StackLayout rowHolder = new StackLayout() { Orientation = StackOrientation.Horizontal };
                        for (int columnIndex = 0; columnIndex < columnCount; columnIndex++)
                        {
                            // Row-major index into the group's list; the bound check below skips
                            // the empty cells of a short last row.
                            currentIndex = rowIndex * columnCount + columnIndex;
                            if (currentIndex < menuItemCount)
                            {
                                MenuItemNewEntity menuItemEntity = menuGroup.MenuItemList[currentIndex];
                                // The index passed on restarts at 0 in each group, so it is unique
                                // only within a group.
                                CustomMenuItemNewView menuItemView = new CustomMenuItemNewView(menuItemEntity.MenuText, menuItemEntity.MenuIcon, menuItemEntity.ClickedAction, currentIndex, menuView.MenuBackgroundColor, menuView.TitleFontSize, menuView.TitleFontColor);
                                menuItemView.WidthRequest = menuItemWidth;
                                rowHolder.Children.Add(menuItemView);
                            }
                        }
                        menuGroupItemHolder.Children.Add(rowHolder);
                    }
                    menuView.MenuHolder.Children.Add(menuGroupItemHolder);
                    // Runs after every group against that group's own count. An index that is not
                    // below some group's count ends up as 0.
                    if (menuView.SelectedMenuItemIndex >= menuItemCount)
                    {
                        menuView.SelectedMenuItemIndex = 0;
                    }
                });
            }
            else
            {
                menuView.MenuHolder.Children?.Clear();
            }
        }

        public event EventHandler<SelectedMenuItemIndexEventArgs> SelectedMenuItemIndexChanged;

        /// <summary>
        /// Packs the current SelectedMenuItemIndex into event args and raises
        /// SelectedMenuItemIndexChanged; with no subscribers nothing happens.
        /// </summary>
        private void SendSelectedTabIndexChangedEvent()
        {
            var args = new SelectedMenuItemIndexEventArgs();
            args.SelectedMenuItemIndex = this.SelectedMenuItemIndex;
            this.SelectedMenuItemIndexChanged?.Invoke(this, args);
        }
    }
}
