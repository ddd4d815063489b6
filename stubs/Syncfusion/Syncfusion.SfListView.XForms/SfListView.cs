// Stands in for Syncfusion's Syncfusion.Xamarin.SfListView package (SfListView control, namespace Syncfusion.ListView.XForms).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Windows.Input;
using Xamarin.Forms;

namespace Syncfusion.ListView.XForms
{
    public enum LoadMoreOption { None, Manual, Auto }
    public enum SelectionMode { None, Single, SingleDeselect, Multiple }
    public enum TouchGesture { Tap, DoubleTap, Hold }
    public enum AutoFitMode { None, Height, DynamicHeight }
    public enum Orientation { Vertical, Horizontal }

    public class ItemTappedEventArgs : EventArgs { public object ItemData { get; set; } }
    public class ItemSelectionChangedEventArgs : EventArgs
    {
        public IList<object> AddedItems { get; } = new List<object>();
        public IList<object> RemovedItems { get; } = new List<object>();
    }
    public class SwipeStartedEventArgs : EventArgs { public object ItemData { get; set; } public int ItemIndex { get; set; } public bool Cancel { get; set; } }
    public class SwipeEndedEventArgs : EventArgs { public object ItemData { get; set; } public int ItemIndex { get; set; } }

    public abstract class LayoutBase : BindableObject { }
    public class GridLayout : LayoutBase { public int SpanCount { get; set; } = 2; }

    /// <summary>
    /// Materialises header, one view per item (from ItemTemplate, ViewCell unwrapped, BindingContext = item),
    /// the load-more row and the footer as ordinary child views.
    /// </summary>
    public class SfListView : ContentView
    {
        static BindableProperty P<T>(string name, T def = default(T), BindingMode mode = BindingMode.OneWay, bool render = true) =>
            BindableProperty.Create(name, typeof(T), typeof(SfListView), def, mode, propertyChanged: render ? (b, o, n) => ((SfListView)b).OnChanged(name, o, n) : (BindableProperty.BindingPropertyChangedDelegate)null);

        public static readonly BindableProperty ItemsSourceProperty = P<IEnumerable>(nameof(ItemsSource));
        public static readonly BindableProperty ItemTemplateProperty = P<DataTemplate>(nameof(ItemTemplate));
        public static readonly BindableProperty SelectedItemTemplateProperty = P<DataTemplate>(nameof(SelectedItemTemplate));
        public static readonly BindableProperty HeaderTemplateProperty = P<DataTemplate>(nameof(HeaderTemplate));
        public static readonly BindableProperty FooterTemplateProperty = P<DataTemplate>(nameof(FooterTemplate));
        public static readonly BindableProperty LoadMoreTemplateProperty = P<DataTemplate>(nameof(LoadMoreTemplate));
        public static readonly BindableProperty RightSwipeTemplateProperty = P<DataTemplate>(nameof(RightSwipeTemplate), render: false);
        public static readonly BindableProperty LayoutManagerProperty = P<LayoutBase>(nameof(LayoutManager));
        /// <summary>
        /// ItemSize has no change handler and nothing in this stub reads it, so each item takes its
        /// template's own height. In Syncfusion's SfListView, ItemSize sets each item's height when
        /// AutoFitMode is None.
        /// </summary>
        public static readonly BindableProperty ItemSizeProperty = P(nameof(ItemSize), 40d, render: false);
        public static readonly BindableProperty HeaderSizeProperty = P(nameof(HeaderSize), 40d);
        public static readonly BindableProperty FooterSizeProperty = P(nameof(FooterSize), 40d);
        public static readonly BindableProperty AutoFitModeProperty = P(nameof(AutoFitMode), AutoFitMode.None, render: false);
        public static readonly BindableProperty OrientationProperty = P(nameof(Orientation), Orientation.Vertical);
        public static readonly BindableProperty AllowSwipingProperty = P(nameof(AllowSwiping), false, render: false);
        public static readonly BindableProperty SelectionBackgroundColorProperty = P(nameof(SelectionBackgroundColor), Color.Default);
        public static readonly BindableProperty SelectionModeProperty = P(nameof(SelectionMode), SelectionMode.Single);
        public static readonly BindableProperty SelectionGestureProperty = P(nameof(SelectionGesture), TouchGesture.Tap, render: false);
        public static readonly BindableProperty LoadMoreOptionProperty = P(nameof(LoadMoreOption), LoadMoreOption.None);
        public static readonly BindableProperty LoadMoreCommandProperty = P<ICommand>(nameof(LoadMoreCommand));
        public static readonly BindableProperty LoadMoreCommandParameterProperty = P<object>(nameof(LoadMoreCommandParameter));
        public static readonly BindableProperty IsBusyProperty = P(nameof(IsBusy), false);
        public static readonly BindableProperty SelectedItemProperty = P<object>(nameof(SelectedItem), null, BindingMode.TwoWay);

        public IEnumerable ItemsSource { get => (IEnumerable)GetValue(ItemsSourceProperty); set => SetValue(ItemsSourceProperty, value); }
        public DataTemplate ItemTemplate { get => (DataTemplate)GetValue(ItemTemplateProperty); set => SetValue(ItemTemplateProperty, value); }
        public DataTemplate SelectedItemTemplate { get => (DataTemplate)GetValue(SelectedItemTemplateProperty); set => SetValue(SelectedItemTemplateProperty, value); }
        public DataTemplate HeaderTemplate { get => (DataTemplate)GetValue(HeaderTemplateProperty); set => SetValue(HeaderTemplateProperty, value); }
        public DataTemplate FooterTemplate { get => (DataTemplate)GetValue(FooterTemplateProperty); set => SetValue(FooterTemplateProperty, value); }
        public DataTemplate LoadMoreTemplate { get => (DataTemplate)GetValue(LoadMoreTemplateProperty); set => SetValue(LoadMoreTemplateProperty, value); }
        public DataTemplate RightSwipeTemplate { get => (DataTemplate)GetValue(RightSwipeTemplateProperty); set => SetValue(RightSwipeTemplateProperty, value); }
        public LayoutBase LayoutManager { get => (LayoutBase)GetValue(LayoutManagerProperty); set => SetValue(LayoutManagerProperty, value); }
        public double ItemSize { get => (double)GetValue(ItemSizeProperty); set => SetValue(ItemSizeProperty, value); }
        public double HeaderSize { get => (double)GetValue(HeaderSizeProperty); set => SetValue(HeaderSizeProperty, value); }
        public double FooterSize { get => (double)GetValue(FooterSizeProperty); set => SetValue(FooterSizeProperty, value); }
        public AutoFitMode AutoFitMode { get => (AutoFitMode)GetValue(AutoFitModeProperty); set => SetValue(AutoFitModeProperty, value); }
        public Orientation Orientation { get => (Orientation)GetValue(OrientationProperty); set => SetValue(OrientationProperty, value); }
        public bool AllowSwiping { get => (bool)GetValue(AllowSwipingProperty); set => SetValue(AllowSwipingProperty, value); }
        public Color SelectionBackgroundColor { get => (Color)GetValue(SelectionBackgroundColorProperty); set => SetValue(SelectionBackgroundColorProperty, value); }
        public SelectionMode SelectionMode { get => (SelectionMode)GetValue(SelectionModeProperty); set => SetValue(SelectionModeProperty, value); }
        public TouchGesture SelectionGesture { get => (TouchGesture)GetValue(SelectionGestureProperty); set => SetValue(SelectionGestureProperty, value); }
        public LoadMoreOption LoadMoreOption { get => (LoadMoreOption)GetValue(LoadMoreOptionProperty); set => SetValue(LoadMoreOptionProperty, value); }
        public ICommand LoadMoreCommand { get => (ICommand)GetValue(LoadMoreCommandProperty); set => SetValue(LoadMoreCommandProperty, value); }
        public object LoadMoreCommandParameter { get => GetValue(LoadMoreCommandParameterProperty); set => SetValue(LoadMoreCommandParameterProperty, value); }
        public bool IsBusy { get => (bool)GetValue(IsBusyProperty); set => SetValue(IsBusyProperty, value); }
        public object SelectedItem { get => GetValue(SelectedItemProperty); set => SetValue(SelectedItemProperty, value); }
        public ObservableCollection<object> SelectedItems { get; } = new ObservableCollection<object>();

        public event EventHandler<ItemTappedEventArgs> ItemTapped;
        public event EventHandler<ItemSelectionChangedEventArgs> SelectionChanged;
        public event EventHandler<SwipeStartedEventArgs> SwipeStarted;
        public event EventHandler<SwipeEndedEventArgs> SwipeEnded;

        readonly StackLayout root = new StackLayout { Spacing = 0 };
        readonly ContentView header = new ContentView { IsVisible = false }, footer = new ContentView { IsVisible = false }, loadMore = new ContentView();
        readonly StackLayout items = new StackLayout { Spacing = 0 };
        readonly Dictionary<Element, object> itemOf = new Dictionary<Element, object>();
        object swipedItem;

        public SfListView()
        {
            root.Children.Add(header);
            root.Children.Add(items);
            root.Children.Add(loadMore);
            root.Children.Add(footer);
            Content = root;
            SelectedItems.CollectionChanged += (s, e) => RenderItems();
        }

        void OnChanged(string name, object oldValue, object newValue)
        {
            switch (name)
            {
                case nameof(ItemsSource):
                    if (oldValue is INotifyCollectionChanged o) o.CollectionChanged -= OnSourceChanged;
                    if (newValue is INotifyCollectionChanged n) n.CollectionChanged += OnSourceChanged;
                    RenderItems();
                    break;
                case nameof(HeaderTemplate): case nameof(HeaderSize):
                    header.Content = Create(HeaderTemplate, null, false); header.HeightRequest = HeaderSize; header.IsVisible = HeaderTemplate != null && HeaderSize > 0; break;
                case nameof(FooterTemplate): case nameof(FooterSize):
                    footer.Content = Create(FooterTemplate, null, false); footer.HeightRequest = FooterSize; footer.IsVisible = FooterTemplate != null && FooterSize > 0; break;
                case nameof(SelectedItem):
                    if (newValue == null) { if (SelectionMode != SelectionMode.Multiple) SelectedItems.Clear(); }
                    else if (!SelectedItems.Contains(newValue)) { if (SelectionMode != SelectionMode.Multiple) SelectedItems.Clear(); SelectedItems.Add(newValue); }
                    break;
                case nameof(IsBusy): case nameof(LoadMoreOption): case nameof(LoadMoreCommand): case nameof(LoadMoreCommandParameter): case nameof(LoadMoreTemplate):
                    RenderLoadMore(); break;
                default: RenderItems(); break;
            }
        }

        void OnSourceChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.Action == NotifyCollectionChangedAction.Reset || e.OldItems != null)
                foreach (var gone in SelectedItems.Where(i => !ItemsSource.Cast<object>().Contains(i)).ToList()) SelectedItems.Remove(gone);
            RenderItems();
        }

        View Create(DataTemplate template, object item, bool isItem)
        {
            if (template is DataTemplateSelector selector) template = selector.SelectTemplate(item, this);
            if (template == null) return null;
            var content = template.CreateContent();
            View view;
            if (content is ViewCell cell)
            {
                if (isItem) cell.BindingContext = item;
                view = cell.View;
            }
            else view = content as View;
            if (view != null && isItem) view.BindingContext = item;
            return view;
        }

        void RenderItems()
        {
            // Every change rebuilds one child view for every item and keeps them all. Syncfusion's
            // SfListView virtualizes its items and reuses the views of rows scrolled out of sight.
            items.Children.Clear();
            itemOf.Clear();
            items.Orientation = Orientation == Orientation.Horizontal ? StackOrientation.Horizontal : StackOrientation.Vertical;
            int span = LayoutManager is GridLayout grid && grid.SpanCount > 1 && Orientation == Orientation.Vertical ? grid.SpanCount : 1;
            StackLayout row = null;
            int index = 0;
            foreach (var item in ItemsSource?.Cast<object>() ?? Enumerable.Empty<object>())
            {
                bool selected = SelectedItems.Contains(item);
                var view = Create(selected && SelectedItemTemplate != null ? SelectedItemTemplate : ItemTemplate, item, true)
                           ?? new Label { Text = item?.ToString(), BindingContext = item };
                if (selected && SelectionBackgroundColor != Color.Default) view.BackgroundColor = SelectionBackgroundColor;
                itemOf[view] = item;
                if (span > 1)
                {
                    if (index % span == 0) items.Children.Add(row = new StackLayout { Orientation = StackOrientation.Horizontal });
                    row.Children.Add(view);
                }
                else items.Children.Add(view);
                if (Equals(item, swipedItem) && RightSwipeTemplate != null)
                {
                    var swipeView = Create(RightSwipeTemplate, item, true);
                    // The swipe view is added as a separate child after the item it belongs to. In
                    // Syncfusion's control, the swipe template is shown beside the item as the
                    // item slides aside.
                    if (swipeView != null) { itemOf[swipeView] = item; items.Children.Add(swipeView); }
                }
                index++;
            }
            RenderLoadMore();
        }

        void RenderLoadMore()
        {
            View view = null;
            // Auto and Manual are handled alike here: both show a button, and reaching the end of
            // the list loads nothing. Syncfusion's Auto option runs LoadMoreCommand by itself when
            // the list is scrolled to its end.
            if (LoadMoreOption != LoadMoreOption.None && LoadMoreCommand != null)
            {
                if (IsBusy) view = Create(LoadMoreTemplate, null, false);
                else if (LoadMoreCommand.CanExecute(LoadMoreCommandParameter))
                {
                    var button = new Button { Text = "Load More" };
                    button.Clicked += (s, e) => LoadMore();
                    view = button;
                }
            }
            loadMore.Content = view;
        }

        /// <summary>The load-more row's action: runs LoadMoreCommand when it can execute.</summary>
        public void LoadMore()
        {
            var command = LoadMoreCommand;
            if (command != null && command.CanExecute(LoadMoreCommandParameter)) command.Execute(LoadMoreCommandParameter);
            RenderLoadMore();
        }

        /// <summary>The item that a view inside the list belongs to (null when none).</summary>
        public object ItemFor(Element element)
        {
            for (var e = element; e != null && e != this; e = e.Parent)
                if (itemOf.TryGetValue(e, out var item)) return item;
            return null;
        }

        /// <summary>A tap on an item: raises ItemTapped, then applies the selection gesture.</summary>
        public void RaiseItemTapped(object item)
        {
            ItemTapped?.Invoke(this, new ItemTappedEventArgs { ItemData = item });
            if (SelectionGesture == TouchGesture.Tap) Select(item);
        }

        void Select(object item)
        {
            if (SelectionMode == SelectionMode.None || item == null) return;
            var args = new ItemSelectionChangedEventArgs();
            if (SelectionMode == SelectionMode.Multiple || (SelectionMode == SelectionMode.SingleDeselect && SelectedItems.Contains(item)))
            {
                if (SelectedItems.Remove(item)) args.RemovedItems.Add(item);
                else { SelectedItems.Add(item); args.AddedItems.Add(item); }
                SelectedItem = SelectedItems.LastOrDefault();
            }
            else
            {
                if (Equals(SelectedItem, item)) return;
                foreach (var old in SelectedItems.ToList()) { args.RemovedItems.Add(old); SelectedItems.Remove(old); }
                SelectedItems.Add(item);
                args.AddedItems.Add(item);
                SelectedItem = item;
            }
            SelectionChanged?.Invoke(this, args);
        }

        /// <summary>A right-to-left swipe on an item: shows RightSwipeTemplate next to it (null closes the swipe).</summary>
        public void SwipeItem(object item)
        {
            if (!AllowSwiping) return;
            int index = ItemsSource?.Cast<object>().ToList().IndexOf(item) ?? -1;
            if (item != null)
            {
                var started = new SwipeStartedEventArgs { ItemData = item, ItemIndex = index };
                SwipeStarted?.Invoke(this, started);
                if (started.Cancel) return;
            }
            swipedItem = item;
            RenderItems();
            if (item != null) SwipeEnded?.Invoke(this, new SwipeEndedEventArgs { ItemData = item, ItemIndex = index });
        }
    }
}
