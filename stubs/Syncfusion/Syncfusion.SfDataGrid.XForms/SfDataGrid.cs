// Stands in for Syncfusion's Syncfusion.Xamarin.SfDataGrid package (SfDataGrid, columns, GridCell, DataGridStyle).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace Syncfusion.SfDataGrid.XForms
{
    public enum VerticalOverScrollMode { Bounce, None }

    /// <summary>Colours the grid asks for when it draws its header and record rows.</summary>
    public class DataGridStyle
    {
        public virtual Color GetHeaderBackgroundColor() => Color.FromHex("#F2F2F2");
        public virtual Color GetHeaderForegroundColor() => Color.Black;
        public virtual Color GetRecordBackgroundColor() => Color.White;
        public virtual Color GetRecordForegroundColor() => Color.Black;
        /// <summary>
        /// Render never asks for the selection colours, because this grid has no row selection,
        /// unlike Syncfusion's SfDataGrid, where tapping a row selects it.
        /// </summary>
        public virtual Color GetSelectionBackgroundColor() => Color.FromHex("#E7F1FB");
        public virtual Color GetSelectionForegroundColor() => Color.Black;
        public virtual Color GetAlternatingRowBackgroundColor() => GetRecordBackgroundColor();
        public virtual Color GetLoadMoreViewBackgroundColor() => Color.White;
        public virtual Color GetLoadMoreViewForegroundColor() => Color.Black;
    }

    /// <summary>One cell of the grid; its BindingContext is the row object (so CellStyle bindings read the row).</summary>
    public class GridCell : ContentView { }

    public abstract class GridColumn : BindableObject
    {
        internal event EventHandler Changed;
        protected static BindableProperty P<T>(string name, Type owner, T def = default(T)) =>
            BindableProperty.Create(name, typeof(T), owner, def, propertyChanged: (b, o, n) => ((GridColumn)b).Changed?.Invoke(b, EventArgs.Empty));

        public static readonly BindableProperty MappingNameProperty = P<string>(nameof(MappingName), typeof(GridColumn));
        public static readonly BindableProperty HeaderTextProperty = P<string>(nameof(HeaderText), typeof(GridColumn));
        public static readonly BindableProperty HeaderCellTextSizeProperty = P(nameof(HeaderCellTextSize), typeof(GridColumn), 14d);
        public static readonly BindableProperty CellTextSizeProperty = P(nameof(CellTextSize), typeof(GridColumn), 14d);
        public static readonly BindableProperty WidthProperty = P(nameof(Width), typeof(GridColumn), double.NaN);
        public static readonly BindableProperty PaddingProperty = P(nameof(Padding), typeof(GridColumn), new Thickness(0));
        public static readonly BindableProperty HeaderTextAlignmentProperty = P(nameof(HeaderTextAlignment), typeof(GridColumn), TextAlignment.Start);
        public static readonly BindableProperty TextAlignmentProperty = P(nameof(TextAlignment), typeof(GridColumn), TextAlignment.Start);
        public static readonly BindableProperty CellStyleProperty = P<Style>(nameof(CellStyle), typeof(GridColumn));
        public static readonly BindableProperty HeaderTemplateProperty = P<DataTemplate>(nameof(HeaderTemplate), typeof(GridColumn));

        public string MappingName { get => (string)GetValue(MappingNameProperty); set => SetValue(MappingNameProperty, value); }
        public string HeaderText { get => (string)GetValue(HeaderTextProperty); set => SetValue(HeaderTextProperty, value); }
        public double HeaderCellTextSize { get => (double)GetValue(HeaderCellTextSizeProperty); set => SetValue(HeaderCellTextSizeProperty, value); }
        public double CellTextSize { get => (double)GetValue(CellTextSizeProperty); set => SetValue(CellTextSizeProperty, value); }
        public double Width { get => (double)GetValue(WidthProperty); set => SetValue(WidthProperty, value); }
        public Thickness Padding { get => (Thickness)GetValue(PaddingProperty); set => SetValue(PaddingProperty, value); }
        public TextAlignment HeaderTextAlignment { get => (TextAlignment)GetValue(HeaderTextAlignmentProperty); set => SetValue(HeaderTextAlignmentProperty, value); }
        public TextAlignment TextAlignment { get => (TextAlignment)GetValue(TextAlignmentProperty); set => SetValue(TextAlignmentProperty, value); }
        public Style CellStyle { get => (Style)GetValue(CellStyleProperty); set => SetValue(CellStyleProperty, value); }
        public DataTemplate HeaderTemplate { get => (DataTemplate)GetValue(HeaderTemplateProperty); set => SetValue(HeaderTemplateProperty, value); }

        internal virtual View CreateCellContent(DataGridStyle style)
        {
            var label = new Label { FontSize = CellTextSize, HorizontalTextAlignment = TextAlignment, TextColor = style.GetRecordForegroundColor() };
            if (!string.IsNullOrEmpty(MappingName)) label.SetBinding(Label.TextProperty, MappingName);
            return label;
        }
    }

    public class GridTextColumn : GridColumn { }

    public class GridTemplateColumn : GridColumn
    {
        public static readonly BindableProperty CellTemplateProperty = P<DataTemplate>(nameof(CellTemplate), typeof(GridTemplateColumn));
        public DataTemplate CellTemplate { get => (DataTemplate)GetValue(CellTemplateProperty); set => SetValue(CellTemplateProperty, value); }

        internal override View CreateCellContent(DataGridStyle style) => CellTemplate?.CreateContent() as View ?? base.CreateCellContent(style);
    }

    public class Columns : ObservableCollection<GridColumn> { }

    /// <summary>
    /// Draws a header row (HeaderTemplate or a Label with HeaderText/MappingName) and one row of GridCells per item,
    /// colours from GridStyle, columns from Columns or generated from the item's public properties.
    /// </summary>
    public class SfDataGrid : ContentView
    {
        static BindableProperty P<T>(string name, T def = default(T), BindingMode mode = BindingMode.OneWay) =>
            BindableProperty.Create(name, typeof(T), typeof(SfDataGrid), def, mode, propertyChanged: (b, o, n) => ((SfDataGrid)b).OnChanged(name, o, n));

        public static readonly BindableProperty ItemsSourceProperty = P<object>(nameof(ItemsSource));
        public static readonly BindableProperty AutoGenerateColumnsProperty = P(nameof(AutoGenerateColumns), true);
        public static readonly BindableProperty AllowLoadMoreProperty = P(nameof(AllowLoadMore), false);
        /// <summary>
        /// IsBusy, AllowPullToRefresh and VerticalOverScrollMode are stored but do nothing visible
        /// here, unlike Syncfusion's SfDataGrid, which shows a busy indicator, lets the user pull
        /// to refresh and bounces at the ends.
        /// </summary>
        public static readonly BindableProperty IsBusyProperty = P(nameof(IsBusy), false);
        public static readonly BindableProperty AllowPullToRefreshProperty = P(nameof(AllowPullToRefresh), false);
        public static readonly BindableProperty VerticalOverScrollModeProperty = P(nameof(VerticalOverScrollMode), VerticalOverScrollMode.Bounce);
        public static readonly BindableProperty GridStyleProperty = P<DataGridStyle>(nameof(GridStyle));
        public static readonly BindableProperty RowHeightProperty = P(nameof(RowHeight), 50d);
        public static readonly BindableProperty HeaderRowHeightProperty = P(nameof(HeaderRowHeight), 50d);
        public static readonly BindableProperty LoadMoreCommandProperty = P<ICommand>(nameof(LoadMoreCommand));
        public static readonly BindableProperty LoadMoreTextProperty = P(nameof(LoadMoreText), "Load More Items");

        public object ItemsSource { get => GetValue(ItemsSourceProperty); set => SetValue(ItemsSourceProperty, value); }
        public bool AutoGenerateColumns { get => (bool)GetValue(AutoGenerateColumnsProperty); set => SetValue(AutoGenerateColumnsProperty, value); }
        public bool AllowLoadMore { get => (bool)GetValue(AllowLoadMoreProperty); set => SetValue(AllowLoadMoreProperty, value); }
        public bool IsBusy { get => (bool)GetValue(IsBusyProperty); set => SetValue(IsBusyProperty, value); }
        public bool AllowPullToRefresh { get => (bool)GetValue(AllowPullToRefreshProperty); set => SetValue(AllowPullToRefreshProperty, value); }
        public VerticalOverScrollMode VerticalOverScrollMode { get => (VerticalOverScrollMode)GetValue(VerticalOverScrollModeProperty); set => SetValue(VerticalOverScrollModeProperty, value); }
        public DataGridStyle GridStyle { get => (DataGridStyle)GetValue(GridStyleProperty) ?? defaultStyle; set => SetValue(GridStyleProperty, value); }
        public double RowHeight { get => (double)GetValue(RowHeightProperty); set => SetValue(RowHeightProperty, value); }
        public double HeaderRowHeight { get => (double)GetValue(HeaderRowHeightProperty); set => SetValue(HeaderRowHeightProperty, value); }
        public ICommand LoadMoreCommand { get => (ICommand)GetValue(LoadMoreCommandProperty); set => SetValue(LoadMoreCommandProperty, value); }
        public string LoadMoreText { get => (string)GetValue(LoadMoreTextProperty); set => SetValue(LoadMoreTextProperty, value); }
        public Columns Columns { get; } = new Columns();
        public View LoadMoreView { get => loadMoreView; set { loadMoreView = value; Render(); } }

        static readonly DataGridStyle defaultStyle = new DataGridStyle();
        readonly StackLayout rows = new StackLayout { Spacing = 0 };
        View loadMoreView;

        public SfDataGrid()
        {
            var button = new Button();
            button.SetBinding(Button.TextProperty, new Binding(nameof(LoadMoreText), source: this));
            button.Clicked += (s, e) => { if (LoadMoreCommand?.CanExecute(null) == true) LoadMoreCommand.Execute(null); };
            loadMoreView = button;
            Content = rows;
            Columns.CollectionChanged += (s, e) =>
            {
                foreach (GridColumn c in e.NewItems ?? new GridColumn[0]) c.Changed += (cs, ce) => Render();
                Render();
            };
        }

        void OnChanged(string name, object oldValue, object newValue)
        {
            if (name == nameof(ItemsSource))
            {
                if (oldValue is INotifyCollectionChanged o) o.CollectionChanged -= OnSourceChanged;
                if (newValue is INotifyCollectionChanged n) n.CollectionChanged += OnSourceChanged;
            }
            if (name != nameof(IsBusy) && name != nameof(LoadMoreText)) Render();
        }

        void OnSourceChanged(object sender, NotifyCollectionChangedEventArgs e) => Render();

        IEnumerable<GridColumn> ShownColumns(IList<object> items)
        {
            if (Columns.Count > 0 || !AutoGenerateColumns) return Columns;
            var type = items.FirstOrDefault()?.GetType()
                ?? ItemsSource?.GetType().GetInterfaces().FirstOrDefault(i => i.IsGenericType && i.GetGenericTypeDefinition() == typeof(IEnumerable<>))?.GetGenericArguments()[0];
            if (type == null) return Columns;
            return type.GetProperties(BindingFlags.Public | BindingFlags.Instance).Where(p => p.CanRead && p.GetIndexParameters().Length == 0)
                       .Select(p => new GridTextColumn { MappingName = p.Name });
        }

        void Render()
        {
            rows.Children.Clear();
            var items = (ItemsSource as IEnumerable)?.Cast<object>().ToList() ?? new List<object>();
            var columns = ShownColumns(items).ToList();
            if (columns.Count == 0) return;
            var style = GridStyle;

            var header = new StackLayout { Orientation = StackOrientation.Horizontal, Spacing = 0, HeightRequest = HeaderRowHeight, BackgroundColor = style.GetHeaderBackgroundColor() };
            foreach (var column in columns)
            {
                var content = column.HeaderTemplate?.CreateContent() as View
                    ?? new Label { Text = column.HeaderText ?? column.MappingName, FontSize = column.HeaderCellTextSize, HorizontalTextAlignment = column.HeaderTextAlignment, TextColor = style.GetHeaderForegroundColor() };
                header.Children.Add(Cell(column, content));
            }
            rows.Children.Add(header);

            // Every item gets its row built at once on each Render, unlike Syncfusion's
            // SfDataGrid, which creates views only for the rows on screen and reuses them as it
            // scrolls.
            for (int i = 0; i < items.Count; i++)
            {
                var row = new StackLayout { Orientation = StackOrientation.Horizontal, Spacing = 0, HeightRequest = RowHeight, BindingContext = items[i],
                                            BackgroundColor = i % 2 == 1 ? style.GetAlternatingRowBackgroundColor() : style.GetRecordBackgroundColor() };
                foreach (var column in columns)
                {
                    var cell = Cell(column, column.CreateCellContent(style));
                    if (column.CellStyle != null) cell.Style = column.CellStyle;
                    row.Children.Add(cell);
                }
                rows.Children.Add(row);
            }

            // The load-more view is appended after the last row whenever these conditions hold,
            // unlike Syncfusion's SfDataGrid, which shows it only once the user scrolls to the end
            // of the grid.
            if (AllowLoadMore && LoadMoreCommand != null && loadMoreView != null)
            {
                loadMoreView.BackgroundColor = style.GetLoadMoreViewBackgroundColor();
                if (loadMoreView is Button b) b.TextColor = style.GetLoadMoreViewForegroundColor();
                rows.Children.Add(loadMoreView);
            }
        }

        static GridCell Cell(GridColumn column, View content) =>
            new GridCell { Content = content, Padding = column.Padding, WidthRequest = double.IsNaN(column.Width) ? -1 : column.Width };

        /// <summary>Brings a row into view; every row is always materialised here, so there is nothing to move.</summary>
        public Task ScrollToRowIndex(int rowIndex, bool canAnimate = false, ScrollToPosition scrollToPosition = ScrollToPosition.Start) => Task.CompletedTask;
    }
}
