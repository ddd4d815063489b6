// Stands in for Syncfusion's Syncfusion.Xamarin.SfTabView package (SfTabView, SfTabItem, namespace Syncfusion.XForms.TabView).
using System.Collections.ObjectModel;
using System.Linq;
using Xamarin.Forms;

namespace Syncfusion.XForms.TabView
{
    public class SelectionIndicatorSettings : BindableObject
    {
        public static readonly BindableProperty ColorProperty = BindableProperty.Create(nameof(Color), typeof(Color), typeof(SelectionIndicatorSettings), Color.Default);
        public Color Color { get => (Color)GetValue(ColorProperty); set => SetValue(ColorProperty, value); }
    }

    /// <summary>One tab: Title on the header row, Content shown while the tab is selected.</summary>
    public class SfTabItem : ContentView
    {
        public static readonly BindableProperty TitleProperty = BindableProperty.Create(nameof(Title), typeof(string), typeof(SfTabItem), string.Empty);
        public static readonly BindableProperty SelectionColorProperty = BindableProperty.Create(nameof(SelectionColor), typeof(Color), typeof(SfTabItem), Color.Default);
        public static readonly BindableProperty TitleFontSizeProperty = BindableProperty.Create(nameof(TitleFontSize), typeof(double), typeof(SfTabItem), 14d);
        public string Title { get => (string)GetValue(TitleProperty); set => SetValue(TitleProperty, value); }
        public Color SelectionColor { get => (Color)GetValue(SelectionColorProperty); set => SetValue(SelectionColorProperty, value); }
        [TypeConverter(typeof(FontSizeConverter))]
        public double TitleFontSize { get => (double)GetValue(TitleFontSizeProperty); set => SetValue(TitleFontSizeProperty, value); }
    }

    public class TabItemCollection : ObservableCollection<SfTabItem> { }

    /// <summary>A header row of Buttons (one per visible tab, by Title) above the selected tab; a header click selects its tab.</summary>
    [ContentProperty(nameof(Items))]
    public class SfTabView : ContentView
    {
        public static readonly BindableProperty SelectedIndexProperty = BindableProperty.Create(nameof(SelectedIndex), typeof(int), typeof(SfTabView), 0, BindingMode.TwoWay,
            propertyChanged: (b, o, n) => ((SfTabView)b).Render());
        /// <summary>
        /// VisibleHeaderCount and EnableSwiping are stored but never read. All visible headers
        /// share the row, and only a header click changes tabs. In Syncfusion's SfTabView, swiping
        /// the content also moves between tabs while EnableSwiping is true.
        /// </summary>
        public static readonly BindableProperty VisibleHeaderCountProperty = BindableProperty.Create(nameof(VisibleHeaderCount), typeof(double), typeof(SfTabView), -1d);
        public static readonly BindableProperty EnableSwipingProperty = BindableProperty.Create(nameof(EnableSwiping), typeof(bool), typeof(SfTabView), true);
        /// <summary>
        /// No selection indicator is drawn from these settings, which have no default instance
        /// here. Only SelectionColor on the title text marks the current tab.
        /// </summary>
        public static readonly BindableProperty SelectionIndicatorSettingsProperty = BindableProperty.Create(nameof(SelectionIndicatorSettings), typeof(SelectionIndicatorSettings), typeof(SfTabView));
        public int SelectedIndex { get => (int)GetValue(SelectedIndexProperty); set => SetValue(SelectedIndexProperty, value); }
        public double VisibleHeaderCount { get => (double)GetValue(VisibleHeaderCountProperty); set => SetValue(VisibleHeaderCountProperty, value); }
        public bool EnableSwiping { get => (bool)GetValue(EnableSwipingProperty); set => SetValue(EnableSwipingProperty, value); }
        public SelectionIndicatorSettings SelectionIndicatorSettings { get => (SelectionIndicatorSettings)GetValue(SelectionIndicatorSettingsProperty); set => SetValue(SelectionIndicatorSettingsProperty, value); }
        public TabItemCollection Items { get; } = new TabItemCollection();

        readonly StackLayout headers = new StackLayout { Orientation = StackOrientation.Horizontal, Spacing = 0 };
        readonly ContentView selected = new ContentView();

        public SfTabView()
        {
            Content = new StackLayout { Spacing = 0, Children = { headers, selected } };
            Items.CollectionChanged += (s, e) =>
            {
                foreach (SfTabItem item in e.NewItems ?? new SfTabItem[0])
                {
                    SetInheritedBindingContext(item, BindingContext);
                    item.PropertyChanged += (ps, pe) => { if (pe.PropertyName == nameof(SfTabItem.Title) || pe.PropertyName == nameof(IsVisible)) Render(); };
                }
                Render();
            };
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            foreach (var item in Items) SetInheritedBindingContext(item, BindingContext);
        }

        void Render()
        {
            headers.Children.Clear();
            var current = SelectedIndex >= 0 && SelectedIndex < Items.Count && Items[SelectedIndex].IsVisible ? Items[SelectedIndex] : Items.FirstOrDefault(i => i.IsVisible);
            foreach (var item in Items.Where(i => i.IsVisible))
            {
                var header = new Button { Text = item.Title, FontSize = item.TitleFontSize };
                if (item == current && item.SelectionColor != Color.Default) header.TextColor = item.SelectionColor;
                header.Clicked += (s, e) => SelectedIndex = Items.IndexOf(item);
                headers.Children.Add(header);
            }
            if (selected.Content != current) selected.Content = current;
        }
    }
}
