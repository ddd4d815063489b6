/*
 * Shows a table as a Syncfusion SfDataGrid whose value columns are split into pages of PageSize
 * columns, with previous and next buttons to step through them. Setting
 * MobileGeneralTableCountListSource resets paging to page 1, works out TotalPageCount from the
 * entity's ValueCount, shows either the no-data panel or the table and paging panels, and calls
 * CreateDataGrid. The button handlers keep CurrentPageIndex within 1..TotalPageCount, update the
 * "current/total" label and call CreateDataGrid again, which builds a new grid into
 * tableDataStackLayout. GroupType, FirstColumnHeaderText, FirstColumnWidth and PageSize are only
 * read when a grid is built, so a later change to them shows up only on the next page change or
 * source assignment. NoPermission works on its own and, when true, hides the table and paging
 * panels behind the pleaseUpgradeToProfessionalVersionStackLayout panel.
 */
using System;
using System.ComponentModel;
using Syncfusion.SfDataGrid.XForms;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using PelvaLia.Views;
using Xamarin.Essentials;
using PelvaLia.Helpers;
using PelvaLia.Models;
using PelvaLia.Services;
using I18NPortable;

namespace PelvaLia.Controls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CustomDataGridPagingView : ContentView
    {
        public CustomDataGridPagingView()
        {
            InitializeComponent();
            // Sets a default of 4 value columns per page. A value the consumer sets or binds after
            // construction replaces it. PageSize is expected to be positive before a source is
            // assigned, because it divides the value count and the screen width.
            PageSize = 4;
        }

        #region Bindable Properties
        /// <summary>
        /// Its change handler only switches panel visibility. It neither reads nor changes the
        /// paging state.
        /// </summary>
        public static readonly BindableProperty NoPermissionProperty =
        BindableProperty.Create(propertyName: "NoPermission",
                                returnType: typeof(bool),
                                declaringType: typeof(CustomDataGridPagingView),
                                defaultValue: null,
                                defaultBindingMode: BindingMode.OneWay,
                                propertyChanged: OnNoPermissionPropertyChanged
                                );

        public bool NoPermission
        {
            set => SetValue(NoPermissionProperty, value);
            get => (bool)GetValue(NoPermissionProperty);
        }

        /// <summary>
        /// True shows the upgrade panel and hides the no-data, table and paging panels. False or
        /// null only hides the upgrade panel and does not show the others again, so their
        /// visibility stays as the last source assignment left it.
        /// </summary>
        static void OnNoPermissionPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            if (newValue != null)
            {
                if ((bool)newValue)
                {
                    ((CustomDataGridPagingView)bindable).pleaseUpgradeToProfessionalVersionStackLayout.IsVisible = true;
                    ((CustomDataGridPagingView)bindable).noDataStackLayout.IsVisible = false;
                    ((CustomDataGridPagingView)bindable).tableDataStackLayout.IsVisible = false;
                    ((CustomDataGridPagingView)bindable).pagingButtonBoxView.IsVisible = false;
                    ((CustomDataGridPagingView)bindable).pagingButtonGrid.IsVisible = false;
                }
                else
                {
                    ((CustomDataGridPagingView)bindable).pleaseUpgradeToProfessionalVersionStackLayout.IsVisible = false;
                }
            }
            else
            {
                ((CustomDataGridPagingView)bindable).pleaseUpgradeToProfessionalVersionStackLayout.IsVisible = false;
            }
        }

        /// <summary>
        /// Sets how many fixed label columns come before the value columns. BigGroup gives two and
        /// SmallGroup gives three; any other value, including NormalGroup, gives one.
        /// </summary>
        public static readonly BindableProperty GroupTypeProperty =
            BindableProperty.Create(propertyName: "GroupType",
                                    returnType: typeof(CustomDataGridGroupType),
                                    declaringType: typeof(CustomDataGridPagingView),
                                    defaultValue: null,
                                    defaultBindingMode: BindingMode.TwoWay,
                                    propertyChanged: null);
        public CustomDataGridGroupType GroupType
        {
            set => SetValue(GroupTypeProperty, value);
            get => (CustomDataGridGroupType)GetValue(GroupTypeProperty);
        }

        /// <summary>
        /// Header of the leftmost fixed column only. The other fixed columns always get an empty
        /// header.
        /// </summary>
        public static readonly BindableProperty FirstColumnHeaderTextProperty =
           BindableProperty.Create(propertyName: "FirstColumnHeaderText",
                                   returnType: typeof(string),
                                   declaringType: typeof(CustomDataGridPagingView),
                                   defaultValue: null,
                                   defaultBindingMode: BindingMode.TwoWay,
                                   propertyChanged: null);
        public string FirstColumnHeaderText
        {
            set => SetValue(FirstColumnHeaderTextProperty, value);
            get => (string)GetValue(FirstColumnHeaderTextProperty);
        }

        /// <summary>
        /// Requested width of the leftmost column in device-independent units. CreateDataGrid keeps
        /// it only when it is wider than an equal share of the screen; otherwise that column gets
        /// the equal share.
        /// </summary>
        public static readonly BindableProperty FirstColumnWidthProperty =
            BindableProperty.Create(propertyName: "FirstColumnWidth",
                                    returnType: typeof(Double),
                                    declaringType: typeof(CustomDataGridPagingView),
                                    defaultValue: null,
                                    defaultBindingMode: BindingMode.TwoWay,
                                    propertyChanged: null);
        public double FirstColumnWidth
        {
            set => SetValue(FirstColumnWidthProperty, value);
            get => (double)GetValue(FirstColumnWidthProperty);
        }

        /// <summary>
        /// Number of value columns shown on each page. Rows are not paged, so every page shows all
        /// the rows.
        /// </summary>
        public static readonly BindableProperty PageSizeProperty =
            BindableProperty.Create(propertyName: "PageSize",
                                    returnType: typeof(int),
                                    declaringType: typeof(CustomDataGridPagingView),
                                    defaultValue: null,
                                    defaultBindingMode: BindingMode.TwoWay);
        public int PageSize
        {
            set => SetValue(PageSizeProperty, value);
            get => (int)GetValue(PageSizeProperty);
        }

        /// <summary>
        /// Set on each non-null source assignment. It stays 0 when the entity's ValueCount is 0.
        /// </summary>
        public static readonly BindableProperty TotalPageCountProperty =
            BindableProperty.Create(propertyName: "TotalPageCount",
                                    returnType: typeof(int),
                                    declaringType: typeof(CustomDataGridPagingView),
                                    defaultValue: null,
                                    defaultBindingMode: BindingMode.TwoWay);
        public int TotalPageCount
        {
            set => SetValue(TotalPageCountProperty, value);
            get => (int)GetValue(TotalPageCountProperty);
        }

        /// <summary>
        /// One-based page number. It is reset to 1 on each non-null source assignment and moved by
        /// the buttons.
        /// </summary>
        public static readonly BindableProperty CurrentPageIndexProperty =
            BindableProperty.Create(propertyName: "CurrentPageIndex",
                                    returnType: typeof(int),
                                    declaringType: typeof(CustomDataGridPagingView),
                                    defaultValue: null,
                                    defaultBindingMode: BindingMode.TwoWay);
        public int CurrentPageIndex
        {
            set => SetValue(CurrentPageIndexProperty, value);
            get => (int)GetValue(CurrentPageIndexProperty);
        }

        /// <summary>
        /// Typed as object, but the change handler casts it to MobileGeneralTableCountListEntity.
        /// Any other type throws inside the handler's try block and only gets logged.
        /// </summary>
        public static readonly BindableProperty MobileGeneralTableCountListSourceProperty =
            BindableProperty.Create(propertyName: "MobileGeneralTableCountListSource",
                                    returnType: typeof(object),
                                    declaringType: typeof(CustomDataGridPagingView),
                                    defaultValue: null,
                                    defaultBindingMode: BindingMode.OneWay,
                                    propertyChanged: OnMenuItemsSourcePropertyChanged);
        public object MobileGeneralTableCountListSource
        {
            set => SetValue(MobileGeneralTableCountListSourceProperty, value);
            get => GetValue(MobileGeneralTableCountListSourceProperty);
        }

        /// <summary>
        /// A null new value does nothing here, so the grid already on screen stays and the paging
        /// state is left as it was.
        /// </summary>
        static void OnMenuItemsSourcePropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            if (newValue != null)
            {
                ((CustomDataGridPagingView)bindable).TotalPageCount = 0;
                ((CustomDataGridPagingView)bindable).CurrentPageIndex = 1;
                // The cast and the whole panel update are inside one try, so a failure part way
                // through leaves the panels as far as they got.
                try
                {
                    MobileGeneralTableCountListEntity mobileGeneralTableCountListEntity = (MobileGeneralTableCountListEntity)newValue;
                    if (mobileGeneralTableCountListEntity != null)
                    {
                        // With no values the no-data panel is shown and TotalPageCount stays 0, so
                        // the next button would only show the last-page toast.
                        if (mobileGeneralTableCountListEntity.ValueCount == 0)
                        {
                            ((CustomDataGridPagingView)bindable).noDataStackLayout.IsVisible = true;
                            ((CustomDataGridPagingView)bindable).tableDataStackLayout.IsVisible = false;
                            ((CustomDataGridPagingView)bindable).pagingButtonBoxView.IsVisible = false;
                            ((CustomDataGridPagingView)bindable).pagingButtonGrid.IsVisible = false;
                        }
                        else
                        {
                            ((CustomDataGridPagingView)bindable).TotalPageCount = (int)(Math.Ceiling((double)mobileGeneralTableCountListEntity.ValueCount / (double)((CustomDataGridPagingView)bindable).PageSize));
                            ((CustomDataGridPagingView)bindable).noDataStackLayout.IsVisible = false;
                            ((CustomDataGridPagingView)bindable).tableDataStackLayout.IsVisible = true;
                            ((CustomDataGridPagingView)bindable).pagingButtonBoxView.IsVisible = true;
                            ((CustomDataGridPagingView)bindable).pagingButtonGrid.IsVisible = true;
                            ((CustomDataGridPagingView)bindable).lblCurrentPageText.Text = ((CustomDataGridPagingView)bindable).CurrentPageIndex.ToString() + "/" + ((CustomDataGridPagingView)bindable).TotalPageCount.ToString();
                        }

                        // Runs even when ValueCount is 0. CreateDataGrid then clears the layout if
                        // Data is empty, or builds into the now hidden table layout. It reads the
                        // property back instead of using newValue, and after a change both hold
                        // the same object.
                        CreateDataGrid(((CustomDataGridPagingView)bindable).MobileGeneralTableCountListSource,
                                       ((CustomDataGridPagingView)bindable).tableDataStackLayout,
                                       ((CustomDataGridPagingView)bindable).FirstColumnHeaderText,
                                       ((CustomDataGridPagingView)bindable).FirstColumnWidth,
                                       ((CustomDataGridPagingView)bindable).PageSize,
                                       ((CustomDataGridPagingView)bindable).CurrentPageIndex,
                                       ((CustomDataGridPagingView)bindable).GroupType
                                       );
                    }
                }
                catch (Exception e)
                {
                    // Errors are logged and not rethrown, so a bad source never reaches the caller
                    // of the setter.
                    LoggerHelper.Current.Error(e.ToString());
                }
            }
        }

        /// <summary>
        /// Moves forward one page only while a next page exists. It refreshes the label before
        /// rebuilding so the "current/total" text matches the new page.
        /// </summary>
        private void btnNextPageClicked(object sender, System.EventArgs e)
        {
            if (CurrentPageIndex + 1 <= TotalPageCount)
            {
                CurrentPageIndex++;
                lblCurrentPageText.Text = CurrentPageIndex.ToString() + "/" + TotalPageCount.ToString();
                CreateDataGrid(MobileGeneralTableCountListSource,
                               tableDataStackLayout,
                               FirstColumnHeaderText,
                               FirstColumnWidth,
                               PageSize,
                               CurrentPageIndex,
                               GroupType
                               );
            }
            else
            {
                // At the last page the index is left as it is and a localized toast is shown
                // instead.
                ToastHelper.Current.SendToast(I18N.Current["ItIsTheLastPage"]);
            }
        }

        /// <summary>
        /// Mirror of the next-page handler, bounded below by page 1.
        /// </summary>
        private void btnPreviousPageClicked(object sender, System.EventArgs e)
        {
            if (CurrentPageIndex - 1 >= 1)
            {
                CurrentPageIndex--;
                lblCurrentPageText.Text = CurrentPageIndex.ToString() + "/" + TotalPageCount.ToString();
                CreateDataGrid(MobileGeneralTableCountListSource,
                               tableDataStackLayout,
                               FirstColumnHeaderText,
                               FirstColumnWidth,
                               PageSize,
                               CurrentPageIndex,
                               GroupType
                               );
            }
            else
            {
                // At page 1 nothing changes except a localized toast.
                ToastHelper.Current.SendToast(I18N.Current["ItIsTheFirstPage"]);
            }
        }


        #endregion

        #region Methods

        /// <summary>
        /// Builds a grid for one page of value columns. It adds the fixed label columns chosen by
        /// groupType, then the value columns whose Title indices fall in the page window, binds
        /// Data as the rows, and replaces the contents of stackLayout with the new grid. It is
        /// static, so every input arrives as a parameter and nothing is read from the view's
        /// properties.
        /// </summary>
        public static void CreateDataGrid(object generalTableObject,
                                          StackLayout stackLayout,
                                          string firstColumnHeaderText,
                                          Double firstColumnWidth,
                                          int pageSize,
                                          int pageIndex,
                                          CustomDataGridGroupType groupType)
        {
            try
            {
                // A null source, null Data or empty Data all clear the layout and build nothing.
                if (generalTableObject == null)
                {
                    stackLayout.Children.Clear();
                    return;
                }
                MobileGeneralTableCountListEntity mobileGeneralTableCountListEntity = (MobileGeneralTableCountListEntity)generalTableObject;
                if (mobileGeneralTableCountListEntity.Data == null)
                {
                    stackLayout.Children.Clear();
                    return;
                }
                if (mobileGeneralTableCountListEntity.Data.Count <= 0)
                {
                    stackLayout.Children.Clear();
                    return;
                }

                double textSize = 11;
                // Counts the fixed label columns. It must match the number of columns added in the
                // group-type branches below, because it enters the width sums.
                int notChangedColumnCount = 1;
                if (groupType == CustomDataGridGroupType.BigGroup)//大項目別
                {
                    notChangedColumnCount = 2;
                }
                if (groupType == CustomDataGridGroupType.SmallGroup)//小項目別
                {
                    notChangedColumnCount = 3;
                }
                double dataGridRowHeight = 45;
                // Converts pixels to device-independent units. For example, 1080 px at density 3
                // gives 360.
                double screenWidth = DeviceDisplay.MainDisplayInfo.Width / DeviceDisplay.MainDisplayInfo.Density;
                double reservedWidth = 0;
                // Splits the screen equally over the value and fixed columns. With a 360 width,
                // PageSize 4 and one fixed column this is 360 / 5 = 72. A requested first width of
                // 120 is wider, so the other 4 columns share 360 - 120 = 240 and get 60 each.
                // Otherwise the first column also takes 72.
                double commonColumnWidth = (screenWidth - reservedWidth) / (pageSize + notChangedColumnCount);
                if (firstColumnWidth > commonColumnWidth)
                {
                    commonColumnWidth = (screenWidth - reservedWidth - firstColumnWidth) / (pageSize + notChangedColumnCount - 1);
                }
                else
                {
                    firstColumnWidth = commonColumnWidth;
                }

                double screenHeight = DeviceDisplay.MainDisplayInfo.Height / DeviceDisplay.MainDisplayInfo.Density;

                // One row height per data row plus one for the header, raised to at least screen
                // height minus 30. For example, 10 rows give 45 × 11 = 495, which becomes 610 on a
                // 640-high screen.
                double dataGridHeightRequest = dataGridRowHeight * (mobileGeneralTableCountListEntity.Data.Count + 1);
                if (dataGridHeightRequest < screenHeight - 30)
                {
                    dataGridHeightRequest = screenHeight - 30;
                }

                // IsBusy stays true until the columns and ItemsSource are set further down.
                SfDataGrid sfDataGrid = new SfDataGrid
                {
                    AutoGenerateColumns = false,
                    AllowLoadMore = false,
                    IsBusy = true,
                    AllowPullToRefresh = false,
                    VerticalOverScrollMode = VerticalOverScrollMode.None,
                    HeightRequest = dataGridHeightRequest,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.StartAndExpand,
                    GridStyle = new ReportDataGridStyle(),
                    RowHeight = dataGridRowHeight,
                    HeaderRowHeight = dataGridRowHeight,
                };

                // Despite its name, this is the zero-based Title index where the page starts, and
                // temp is the exclusive end. For example, PageSize 4 and page 3 give indices 8 up
                // to 12.
                int currentPageIndex = pageSize * (pageIndex - 1);
                int temp = currentPageIndex + pageSize;
                // On a partly filled last page the widths are worked out again for fewer columns,
                // and temp is clamped to the Title count. The clamp uses Title.Count, while the
                // page count came from ValueCount.
                if (temp > mobileGeneralTableCountListEntity.Title.Count)
                {
                    // With 10 titles on page 3, temp 12 is 2 past the end, so 360 is shared by 4 +
                    // 1 - 2 = 3 columns, giving 120 each.
                    commonColumnWidth = (screenWidth - reservedWidth) / (pageSize + notChangedColumnCount - (temp - mobileGeneralTableCountListEntity.Title.Count));
                    if (firstColumnWidth > commonColumnWidth)
                    {
                        // When the requested first width is larger, the rest of the width goes to
                        // one column fewer, matching the rule used earlier.
                        commonColumnWidth = (screenWidth - reservedWidth - firstColumnWidth) / (pageSize + notChangedColumnCount - (temp - mobileGeneralTableCountListEntity.Title.Count) - 1);
                    }
                    else
                    {
                        firstColumnWidth = commonColumnWidth;
                    }
                    temp = mobileGeneralTableCountListEntity.Title.Count;
                }
                
                // Colours each cell by its row's BigGroupIndex through the converter. It is used
                // for every fixed column in BigGroup and SmallGroup layouts, and for value columns
                // whenever groupType is not NormalGroup.
                Style wordWrapCellStyle = new Style(typeof(GridCell));
                wordWrapCellStyle.Setters.AddBinding(VisualElement.BackgroundColorProperty, 
                                                     new Binding("BigGroupIndex", 
                                                     converter: new Helpers.Converters.DataGridGroupBackgroundColorConverter()));
                // The BigGroup layout adds BigGroupName with the caller's header and first width,
                // then Name at the shared width, which gives its two fixed columns.
                if (groupType == CustomDataGridGroupType.BigGroup)
                {
                    //? First
                    GridTextColumn firstColumn1 = new GridTextColumn
                    {
                        MappingName = "BigGroupName",
                        HeaderText = firstColumnHeaderText,
                        HeaderCellTextSize = textSize,
                        CellTextSize = textSize,
                        Width = firstColumnWidth,
                        Padding = new Thickness(0, 0, 5, 0),
                        HeaderTextAlignment = TextAlignment.End,
                        TextAlignment = TextAlignment.End,
                        CellStyle = wordWrapCellStyle
                    };
                    sfDataGrid.Columns.Add(firstColumn1);
                    //? Second
                    GridTextColumn firstColumn2 = new GridTextColumn
                    {
                        MappingName = "Name",
                        HeaderText = "",
                        HeaderCellTextSize = textSize,
                        CellTextSize = textSize,
                        Width = commonColumnWidth,
                        CellStyle = wordWrapCellStyle,
                        Padding = new Thickness(0, 0, 5, 0),
                        HeaderTextAlignment = TextAlignment.End,
                        TextAlignment = TextAlignment.End
                    };
                    sfDataGrid.Columns.Add(firstColumn2);
                }
                else if (groupType == CustomDataGridGroupType.SmallGroup)
                {
                    //? First
                    GridTextColumn firstColumn1 = new GridTextColumn
                    {
                        MappingName = "BigGroupName",
                        HeaderText = firstColumnHeaderText,
                        HeaderCellTextSize = textSize,
                        CellTextSize = textSize,
                        Width = firstColumnWidth,
                        Padding = new Thickness(0, 0, 5, 0),
                        HeaderTextAlignment = TextAlignment.End,
                        TextAlignment = TextAlignment.End,
                        CellStyle = wordWrapCellStyle
                    };
                    // The SmallGroup layout follows BigGroupName with SmallGroupName and Name,
                    // both at the shared width and with empty headers, which gives its three fixed
                    // columns.
                    sfDataGrid.Columns.Add(firstColumn1);

                    //? Second
                    GridTextColumn secondColumn2 = new GridTextColumn
                    {
                        MappingName = "SmallGroupName",
                        HeaderText = "",
                        HeaderCellTextSize = textSize,
                        CellTextSize = textSize,
                        Width = commonColumnWidth,
                        Padding = new Thickness(0, 0, 5, 0),
                        HeaderTextAlignment = TextAlignment.End,
                        TextAlignment = TextAlignment.End,
                        CellStyle = wordWrapCellStyle
                    };
                    sfDataGrid.Columns.Add(secondColumn2);

                    //? Third
                    GridTextColumn firstColumn3 = new GridTextColumn
                    {
                        MappingName = "Name",
                        HeaderText = "",
                        HeaderCellTextSize = textSize,
                        CellTextSize = textSize,
                        Width = commonColumnWidth,
                        CellStyle = wordWrapCellStyle,
                        Padding = new Thickness(0, 0, 5, 0),
                        HeaderTextAlignment = TextAlignment.End,
                        TextAlignment = TextAlignment.End
                    };
                    sfDataGrid.Columns.Add(firstColumn3);
                }
                else
                {
                    // Without grouping, only Name is added. It gets no cell style, so its cells
                    // keep the grid style's default background.
                    GridTextColumn firstColumn = new GridTextColumn
                    {
                        MappingName = "Name",
                        HeaderText = firstColumnHeaderText,
                        HeaderCellTextSize = textSize,
                        CellTextSize = textSize,
                        Width = firstColumnWidth,
                        Padding = new Thickness(0, 0, 5, 0),
                        HeaderTextAlignment = TextAlignment.End,
                        TextAlignment = TextAlignment.End
                    };
                    sfDataGrid.Columns.Add(firstColumn);
                }

                // Each MappingName "Value" plus the index must match a property on the row objects
                // in Data, and its header is the Title at that same index. Value columns are
                // start-aligned with left padding, while the fixed columns are end-aligned.
                for (int i = currentPageIndex; i < temp; i++)
                {
                    //? Set column name to match design model
                    GridTextColumn firstColumn3 = new GridTextColumn
                    {
                        MappingName = "Value" + i.ToString(),
                        HeaderText = mobileGeneralTableCountListEntity.Title[i],
                        HeaderCellTextSize = textSize,
                        CellTextSize = textSize,
                        Padding = new Thickness(10, 0, 0, 0),
                        HeaderTextAlignment = TextAlignment.Start,
                        TextAlignment = TextAlignment.Start,
                        Width = commonColumnWidth
                    };

                    // Value columns are only coloured by group when rows are grouped, so
                    // NormalGroup tables keep the default cell background.
                    if (groupType != CustomDataGridGroupType.NormalGroup)
                    {
                        firstColumn3.CellStyle = wordWrapCellStyle;
                    }

                    sfDataGrid.Columns.Add(firstColumn3);
                }

                // All rows are bound on every page, and only the set of columns changes between
                // pages.
                sfDataGrid.ItemsSource = mobileGeneralTableCountListEntity.Data;
                sfDataGrid.IsBusy = false;

                // The layout is cleared only after the new grid is fully built, so an exception
                // above leaves the previous grid on screen. Afterwards the layout holds exactly
                // one grid.
                stackLayout.Children.Clear();
                stackLayout.Children.Add(sfDataGrid);
            }
            catch (Exception e)
            {
                // Exceptions are logged and swallowed, so the calling property handlers and button
                // handlers continue normally.
                LoggerHelper.Current.Error(e.ToString());
            }

        }
        #endregion

    }
}
