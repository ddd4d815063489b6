/*
 * Shows a paged table of report data as a Syncfusion SfDataGrid inside a Xamarin.Forms
 * ContentView. Assigning the MobileGeneralTableCountListSource property resets paging to page 1,
 * works out the page count, toggles the no-data, table and paging layouts, and builds the grid.
 * The next and previous buttons step CurrentPageIndex and rebuild the grid for that page. The
 * static CreateDataGrid receives all of its inputs as arguments, so both the static property
 * callback and the instance handlers can call it. The NoPermission property hides the table and
 * paging and shows an upgrade panel instead.
 */
using System;
using PelvaLia.Helpers;
using PelvaLia.Models;
using Syncfusion.SfDataGrid.XForms;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PelvaLia.Controls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CustomDataGridView : ContentView
    {
        /// <summary>
        /// Two-way bool property whose change callback switches the panels; it does not rebuild the
        /// grid.
        /// </summary>
        public static readonly BindableProperty NoPermissionProperty =
           BindableProperty.Create(nameof(NoPermission), typeof(bool), typeof(CustomDataGridView), default(bool), BindingMode.TwoWay, null, OnNoPermissionPropertyChanged);
        public bool NoPermission
        {
            get { return (bool)GetValue(NoPermissionProperty); }
            set { SetValue(NoPermissionProperty, value); }
        }
        /// <summary>
        /// When the value becomes true, the upgrade panel is shown and the no-data, table and
        /// paging layouts are all hidden. When it becomes false, only the upgrade panel is hidden;
        /// the other layouts keep whatever visibility they last had until the source is set again.
        /// </summary>
        static void OnNoPermissionPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            if (newValue != null)
            {
                var p = (bool)newValue;
                if (p)
                {
                    (bindable as CustomDataGridView).pleaseUpgradeToProfessionalVersionStackLayout.IsVisible = true;
                    (bindable as CustomDataGridView).noDataStackLayout.IsVisible = false;
                    (bindable as CustomDataGridView).tableDataStackLayout.IsVisible = false;
                    (bindable as CustomDataGridView).pagingButtonBoxView.IsVisible = false;
                    (bindable as CustomDataGridView).pagingButtonGrid.IsVisible = false;
                }
                else
                {
                    (bindable as CustomDataGridView).pleaseUpgradeToProfessionalVersionStackLayout.IsVisible = false;
                }
            }
            else
            {
                (bindable as CustomDataGridView).pleaseUpgradeToProfessionalVersionStackLayout.IsVisible = false;
            }
        }

        /// <summary>
        /// Selects how many label columns come before the value columns: BigGroup adds BigGroupName
        /// and Name, SmallGroup adds BigGroupName, SmallGroupName and Name, and any other value
        /// adds only Name. It has no change callback, so it must be set before the source is
        /// assigned to take effect on the next build.
        /// </summary>
        public static readonly BindableProperty GroupTypeProperty =
           BindableProperty.Create(nameof(GroupType), typeof(CustomDataGridGroupType), typeof(CustomDataGridView), default(CustomDataGridGroupType), BindingMode.OneWay);
        public CustomDataGridGroupType GroupType
        {
            get { return (CustomDataGridGroupType)GetValue(GroupTypeProperty); }
            set { SetValue(GroupTypeProperty, value); }
        }


        /// <summary>
        /// Header text of the leftmost column in the BigGroup and SmallGroup layouts; the single
        /// Name column in the default layout always gets an empty header. Read only when a grid is
        /// built.
        /// </summary>
        public static readonly BindableProperty FirstColumnHeaderTextProperty =
          BindableProperty.Create(nameof(FirstColumnHeaderText), typeof(string), typeof(CustomDataGridView), default(string), BindingMode.OneWay);
        public string FirstColumnHeaderText
        {
            get { return (string)GetValue(FirstColumnHeaderTextProperty); }
            set { SetValue(FirstColumnHeaderTextProperty, value); }
        }

        /// <summary>
        /// Requested width of the first column in device-independent units. A value of 0 (the
        /// default) or anything not wider than an evenly split column is replaced by the even split
        /// inside CreateDataGrid.
        /// </summary>
        public static readonly BindableProperty FirstColumnWidthProperty =
        BindableProperty.Create(nameof(FirstColumnWidth), typeof(double), typeof(CustomDataGridView), default(double), BindingMode.OneWay);
        public double FirstColumnWidth
        {
            get { return (double)GetValue(FirstColumnWidthProperty); }
            set { SetValue(FirstColumnWidthProperty, value); }
        }

        /// <summary>
        /// Number of value columns shown per page. The constructor sets it to 4; it is read both to
        /// compute TotalPageCount and to size and slice the columns.
        /// </summary>
        public static readonly BindableProperty PageSizeProperty =
        BindableProperty.Create(nameof(PageSize), typeof(int), typeof(CustomDataGridView), default(int), BindingMode.OneWay);
        public int PageSize
        {
            get { return (int)GetValue(PageSizeProperty); }
            set { SetValue(PageSizeProperty, value); }
        }

        /// <summary>
        /// Written by the source change callback as the ceiling of ValueCount divided by PageSize,
        /// and reset to 0 before each recalculation.
        /// </summary>
        public static readonly BindableProperty TotalPageCountProperty =
        BindableProperty.Create(nameof(TotalPageCount), typeof(int), typeof(CustomDataGridView), default(int), BindingMode.OneWay);
        public int TotalPageCount
        {
            get { return (int)GetValue(TotalPageCountProperty); }
            set { SetValue(TotalPageCountProperty, value); }
        }

        /// <summary>
        /// One-based page number; the source change callback resets it to 1 and the paging buttons
        /// keep it within 1 to TotalPageCount.
        /// </summary>
        public static readonly BindableProperty CurrentPageIndexProperty =
        BindableProperty.Create(nameof(CurrentPageIndex), typeof(int), typeof(CustomDataGridView), default(int), BindingMode.OneWay);
        public int CurrentPageIndex
        {
            get { return (int)GetValue(CurrentPageIndexProperty); }
            set { SetValue(CurrentPageIndexProperty, value); }
        }

        /// <summary>
        /// Holds the data to show; the value is cast to MobileGeneralTableCountListEntity, so any
        /// other object type fails the cast and is only logged.
        /// </summary>
        public static readonly BindableProperty MobileGeneralTableCountListSourceProperty =
           BindableProperty.Create(nameof(MobileGeneralTableCountListSource), typeof(object), typeof(CustomDataGridView), default(object), BindingMode.TwoWay, null, OnMenuItemsSourcePropertyChanged);
        public object MobileGeneralTableCountListSource
        {
            get { return GetValue(MobileGeneralTableCountListSourceProperty); }
            set { SetValue(MobileGeneralTableCountListSourceProperty, value); }
        }

        /// <summary>
        /// Runs on every new non-null source; a null assignment leaves the current grid and panels
        /// untouched.
        /// </summary>
        static void OnMenuItemsSourcePropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            if (newValue != null)
            {
                (bindable as CustomDataGridView).TotalPageCount = 0;
                (bindable as CustomDataGridView).CurrentPageIndex = 1;
                // Any failure in the cast, the page calculation or the grid build is logged here
                // and not rethrown, so the binding that set the source does not see the error.
                try
                {
                    MobileGeneralTableCountListEntity p = (MobileGeneralTableCountListEntity)newValue;
                    if (p != null)
                    {
                        // With zero values only the no-data panel stays visible. Otherwise the
                        // page count is rounded up: for example ValueCount 10 and PageSize 4 give
                        // 10 / 4.0 = 2.5, so TotalPageCount is 3 and the label reads 1/3.
                        if (p.ValueCount == 0)
                        {
                            (bindable as CustomDataGridView).noDataStackLayout.IsVisible = true;
                            (bindable as CustomDataGridView).tableDataStackLayout.IsVisible = false;
                            (bindable as CustomDataGridView).pagingButtonBoxView.IsVisible = false;
                            (bindable as CustomDataGridView).pagingButtonGrid.IsVisible = false;
                        }
                        else
                        {
                            (bindable as CustomDataGridView).TotalPageCount = (int)Math.Ceiling((p.ValueCount / (double)(bindable as CustomDataGridView).PageSize));
                            (bindable as CustomDataGridView).noDataStackLayout.IsVisible = false;
                            (bindable as CustomDataGridView).tableDataStackLayout.IsVisible = true;
                            (bindable as CustomDataGridView).pagingButtonBoxView.IsVisible = true;
                            (bindable as CustomDataGridView).pagingButtonGrid.IsVisible = true;
                            (bindable as CustomDataGridView).lblCurrentPageText.Text = (bindable as CustomDataGridView).CurrentPageIndex + "/" + (bindable as CustomDataGridView).TotalPageCount;
                        }
                        // Called for both branches above, so with zero ValueCount the grid may
                        // still be built if Data has rows; CreateDataGrid only clears the layout
                        // when the source or its Data is null or empty. The current property
                        // values of header text, width, page size, page index and group type are
                        // passed in as they stand at this moment.
                        CreateDataGrid((bindable as CustomDataGridView).MobileGeneralTableCountListSource, (bindable as CustomDataGridView).tableDataStackLayout, (bindable as CustomDataGridView).FirstColumnHeaderText, (bindable as CustomDataGridView).FirstColumnWidth, (bindable as CustomDataGridView).PageSize, (bindable as CustomDataGridView).CurrentPageIndex, (bindable as CustomDataGridView).GroupType);
                    }
                }
                catch (Exception e)
                {
                    LoggerHelper.Current.Error(e.ToString());
                }
            }
        }

        /// <summary>
        /// PageSize is set after InitializeComponent; attributes or bindings placed on this control
        /// by a consuming page are applied after construction and can replace this default of 4.
        /// </summary>
        public CustomDataGridView()
        {
            InitializeComponent();
            PageSize = 4;
        }

        /// <summary>
        /// Moves one page forward. With TotalPageCount 3 and CurrentPageIndex 3, the check 4 &gt; 3
        /// shows the localized last-page toast and leaves the grid unchanged.
        /// </summary>
        void btnNextPageClicked(object sender, EventArgs e)
        {
            if ((CurrentPageIndex + 1) > TotalPageCount)
            {
                ToastHelper.Current.SendToast(I18NPortable.I18N.Current["ItIsTheLastPage"]);
                return;
            }

            // The index is updated before the label and the rebuild, because both read the new
            // value.
            CurrentPageIndex = CurrentPageIndex + 1;
            lblCurrentPageText.Text = CurrentPageIndex + "/" + TotalPageCount;
            CreateDataGrid(MobileGeneralTableCountListSource, tableDataStackLayout, FirstColumnHeaderText, FirstColumnWidth, PageSize, CurrentPageIndex, GroupType);
        }

        /// <summary>
        /// Moves one page back; on page 1 the check 0 &lt; 1 shows the localized first-page toast
        /// and stops.
        /// </summary>
        void btnPreviousPageClicked(object sender, EventArgs e)
        {
            if ((CurrentPageIndex - 1) < 1)
            {
                ToastHelper.Current.SendToast(I18NPortable.I18N.Current["ItIsTheFirstPage"]);
                return;
            }

            CurrentPageIndex = CurrentPageIndex - 1;
            lblCurrentPageText.Text = CurrentPageIndex + "/" + TotalPageCount;
            CreateDataGrid(MobileGeneralTableCountListSource, tableDataStackLayout, FirstColumnHeaderText, FirstColumnWidth, PageSize, CurrentPageIndex, GroupType);
        }

        /// <summary>
        /// Builds a new SfDataGrid for one page of value columns and replaces the children of
        /// stackLayout with it. Label columns are fixed by groupType, and the value columns shown
        /// are the slice of Title indexes [pageSize * (pageIndex - 1), pageSize * pageIndex),
        /// clipped to the Title count. The screen width is shared among all shown columns.
        /// </summary>
        public static void CreateDataGrid(object generalTableObject, StackLayout stackLayout, string firstColumnHeaderText, double firstColumnWidth, int pageSize, int pageIndex, CustomDataGridGroupType groupType)
        {
            try
            {
                // A null source, null Data or empty Data clears the layout and returns, so no
                // stale grid from an earlier source stays on screen.
                if (generalTableObject == null)
                {
                    stackLayout.Children.Clear();
                    return;
                }
                MobileGeneralTableCountListEntity t = (MobileGeneralTableCountListEntity)generalTableObject;
                if (t.Data == null)
                {
                    stackLayout.Children.Clear();
                    return;
                }
                else
                {
                    if (t.Data.Count <= 0)
                    {
                        stackLayout.Children.Clear();
                        return;
                    }
                }
                var headerSize = 11;
                // extraColumns matches the number of label columns added further down: 1 for the
                // default layout, 2 for BigGroup, 3 for SmallGroup.
                var extraColumns = 1;

                if (groupType == CustomDataGridGroupType.BigGroup)
                {
                    extraColumns = 2;
                }

                if (groupType == CustomDataGridGroupType.SmallGroup)
                {
                    extraColumns = 3;
                }

                var rowHeaderHeight = 45.0;

                // Screen width in device-independent units, from pixel width divided by density;
                // for example 1080 px at density 3 gives 360.
                var fullColumnWidth = DeviceDisplay.MainDisplayInfo.Width / DeviceDisplay.MainDisplayInfo.Density;
                var leftMarginWidth = 0;
                var otherColumnWidth = 50.0;


                // Splits the width evenly over the value and label columns: with 360, pageSize 4
                // and one label column, each gets 360 / 5 = 72. A wider requested first column is
                // kept and the rest is split among the remaining columns: a first width of 100
                // gives (360 - 100) / 4 = 65 for the others.
                otherColumnWidth = (fullColumnWidth - leftMarginWidth) / (pageSize + extraColumns);

                if (firstColumnWidth > otherColumnWidth)
                {
                    otherColumnWidth = (fullColumnWidth - leftMarginWidth - firstColumnWidth) / (pageSize + extraColumns - 1);
                }
                else
                {
                    firstColumnWidth = otherColumnWidth;
                }

                // The grid is at least the screen height minus 30, or 45 units per data row plus
                // one; for example 5 rows give 270, which on a 780-unit-high screen is raised to
                // 750.
                var fullRowHeight = DeviceDisplay.MainDisplayInfo.Height / DeviceDisplay.MainDisplayInfo.Density;

                var gridViewHeight = rowHeaderHeight * (t.Data.Count + 1);
                if (gridViewHeight < fullRowHeight - 30)
                {
                    gridViewHeight = fullRowHeight - 30;
                }

                SfDataGrid dataGrid = new SfDataGrid();
                dataGrid.AutoGenerateColumns = false;
                dataGrid.AllowLoadMore = false;
                // IsBusy is raised while the columns are added and lowered once ItemsSource is
                // assigned below.
                dataGrid.IsBusy = true;
                dataGrid.AllowPullToRefresh = false;
                dataGrid.VerticalOverScrollMode = VerticalOverScrollMode.None;
                dataGrid.HeightRequest = gridViewHeight;
                dataGrid.HorizontalOptions = LayoutOptions.FillAndExpand;
                dataGrid.VerticalOptions = LayoutOptions.StartAndExpand;
                // The header row is collapsed to 0.5 units, so each row is 45 units and the column
                // header texts take almost no space.
                dataGrid.GridStyle = new ReportDataGridStyle();
                dataGrid.RowHeight = rowHeaderHeight;
                dataGrid.HeaderRowHeight = (double)(0.5);

                // Zero-based Title index range for the page: page 3 with size 4 gives first 8 and
                // last 12.
                var first = pageSize * (pageIndex - 1);
                var last = first + pageSize;

                // On a short last page the freed space goes to the shown columns. With 10 titles,
                // last 12 is 2 past the end, so the divisor becomes 4 + 1 - 2 = 3 and each column
                // gets 360 / 3 = 120. A first width of 100 is then not wider than 120 and is also
                // set to 120, and last is clipped to 10 so only Value8 and Value9 are added.
                if (last > t.Title.Count)
                {
                    otherColumnWidth = (fullColumnWidth - leftMarginWidth) / (pageSize + extraColumns - (last - t.Title.Count));

                    if (firstColumnWidth > otherColumnWidth)
                    {
                        otherColumnWidth = (fullColumnWidth - leftMarginWidth - firstColumnWidth) / (pageSize + extraColumns - (last - t.Title.Count) - 1);
                    }
                    else
                    {
                        firstColumnWidth = otherColumnWidth;
                    }
                    last = t.Title.Count;
                }

                // One style object is shared by every column; its background is bound to each
                // row's RowType through the group title background converter.
                Style cellStyleNormal = new Style(typeof(GridCell));
                cellStyleNormal.Setters.AddBinding(VisualElement.BackgroundColorProperty, new Binding("RowType", BindingMode.Default, new Helpers.Converters.DataGridGroupTitleBackgroundColorConverter(), null));

                // Both grouped layouts put BigGroupName first with the caller's header text and
                // the possibly wider first width; the remaining label columns use the even width.
                if (groupType == CustomDataGridGroupType.BigGroup)
                {
                    GridTextColumn subGroupColumn = new GridTextColumn();
                    subGroupColumn.MappingName = "BigGroupName";
                    subGroupColumn.HeaderText = firstColumnHeaderText;
                    subGroupColumn.HeaderCellTextSize = headerSize;
                    subGroupColumn.CellTextSize = headerSize;
                    subGroupColumn.Width = firstColumnWidth;
                    subGroupColumn.Padding = new Thickness(0, 0, 5, 0);
                    subGroupColumn.HeaderTextAlignment = TextAlignment.End;
                    subGroupColumn.TextAlignment = TextAlignment.End;
                    subGroupColumn.CellStyle = cellStyleNormal;
                    dataGrid.Columns.Add(subGroupColumn);

                    GridTextColumn titleColumn = new GridTextColumn();
                    titleColumn.MappingName = "Name";
                    titleColumn.HeaderText = "";
                    titleColumn.HeaderCellTextSize = headerSize;
                    titleColumn.CellTextSize = headerSize;
                    titleColumn.Width = otherColumnWidth;
                    titleColumn.CellStyle = cellStyleNormal;
                    titleColumn.Padding = new Thickness(0, 0, 5, 0);
                    titleColumn.HeaderTextAlignment = TextAlignment.End;
                    titleColumn.TextAlignment = TextAlignment.End;
                    dataGrid.Columns.Add(titleColumn);

                }
                else if (groupType == CustomDataGridGroupType.SmallGroup)
                {
                    GridTextColumn subGroupColumn = new GridTextColumn();
                    subGroupColumn.MappingName = "BigGroupName";
                    subGroupColumn.HeaderText = firstColumnHeaderText;
                    subGroupColumn.HeaderCellTextSize = headerSize;
                    subGroupColumn.CellTextSize = headerSize;
                    subGroupColumn.Width = firstColumnWidth;
                    subGroupColumn.Padding = new Thickness(0, 0, 5, 0);
                    subGroupColumn.HeaderTextAlignment = TextAlignment.End;
                    subGroupColumn.TextAlignment = TextAlignment.End;
                    subGroupColumn.CellStyle = cellStyleNormal;
                    dataGrid.Columns.Add(subGroupColumn);

                    GridTextColumn smallGroupColumn = new GridTextColumn();
                    smallGroupColumn.MappingName = "SmallGroupName";
                    smallGroupColumn.HeaderText = "";
                    smallGroupColumn.HeaderCellTextSize = headerSize;
                    smallGroupColumn.CellTextSize = headerSize;
                    smallGroupColumn.Width = otherColumnWidth;
                    smallGroupColumn.Padding = new Thickness(0, 0, 5, 0);
                    smallGroupColumn.HeaderTextAlignment = TextAlignment.End;
                    smallGroupColumn.TextAlignment = TextAlignment.End;
                    smallGroupColumn.CellStyle = cellStyleNormal;
                    dataGrid.Columns.Add(smallGroupColumn);

                    GridTextColumn titleColumn = new GridTextColumn();
                    titleColumn.MappingName = "Name";
                    titleColumn.HeaderText = "";
                    titleColumn.HeaderCellTextSize = headerSize;
                    titleColumn.CellTextSize = headerSize;
                    titleColumn.Width = otherColumnWidth;
                    titleColumn.CellStyle = cellStyleNormal;
                    titleColumn.Padding = new Thickness(0, 0, 5, 0);
                    titleColumn.HeaderTextAlignment = TextAlignment.End;
                    titleColumn.TextAlignment = TextAlignment.End;
                    dataGrid.Columns.Add(titleColumn);

                }
                else
                {
                    // In the default layout the Name column is the first column and takes
                    // firstColumnWidth.
                    GridTextColumn titleColumn = new GridTextColumn();
                    titleColumn.MappingName = "Name";
                    titleColumn.HeaderText = "";
                    titleColumn.HeaderCellTextSize = headerSize;
                    titleColumn.CellTextSize = headerSize;
                    titleColumn.Width = firstColumnWidth;
                    titleColumn.Padding = new Thickness(0, 0, 5, 0);
                    titleColumn.HeaderTextAlignment = TextAlignment.End;
                    titleColumn.TextAlignment = TextAlignment.End;
                    titleColumn.CellStyle = cellStyleNormal;
                    dataGrid.Columns.Add(titleColumn);

                }

                // Value columns bind by global index, so every item in Data must expose members
                // named Value0, Value1 and so on up to the Title count minus one. Unlike the
                // right-aligned label columns, they are left-aligned with a 10-unit left padding.
                for (int j = first; j < last; j++)
                {
                    GridTextColumn valueColumn = new GridTextColumn();
                    valueColumn.MappingName = "Value" + j;
                    valueColumn.HeaderText = "";
                    valueColumn.HeaderCellTextSize = headerSize;
                    valueColumn.CellTextSize = headerSize;
                    valueColumn.Padding = new Thickness(10, 0, 0, 0);
                    valueColumn.HeaderTextAlignment = TextAlignment.Start;
                    valueColumn.TextAlignment = TextAlignment.Start;
                    valueColumn.Width = otherColumnWidth;
                    valueColumn.CellStyle = cellStyleNormal;
                    dataGrid.Columns.Add(valueColumn);
                }

                // The layout is cleared only after the new grid is fully built, so an exception
                // before this point leaves the previous page's grid in place.
                dataGrid.ItemsSource = t.Data;
                dataGrid.IsBusy = false;
                stackLayout.Children.Clear();
                stackLayout.Children.Add(dataGrid);
            }
            catch (Exception e)
            {
                // Errors are logged and swallowed; the caller gets no signal that the build
                // failed.
                LoggerHelper.Current.Error(e.ToString());
            }
        }
    }
}
