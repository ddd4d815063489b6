// Stands in for Syncfusion's Syncfusion.Xamarin.SfChart package (SfChart, axes, series, data markers).
using System;
using System.Collections;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using Xamarin.Forms;

namespace Syncfusion.SfChart.XForms
{
    public abstract class ChartAxis : BindableObject { }
    public class CategoryAxis : ChartAxis { }
    public class NumericalAxis : ChartAxis { }

    public class ChartDataMarker : BindableObject
    {
        public static readonly BindableProperty ShowLabelProperty = BindableProperty.Create(nameof(ShowLabel), typeof(bool), typeof(ChartDataMarker), true);
        public static readonly BindableProperty LabelTemplateProperty = BindableProperty.Create(nameof(LabelTemplate), typeof(DataTemplate), typeof(ChartDataMarker));
        public bool ShowLabel { get => (bool)GetValue(ShowLabelProperty); set => SetValue(ShowLabelProperty, value); }
        public DataTemplate LabelTemplate { get => (DataTemplate)GetValue(LabelTemplateProperty); set => SetValue(LabelTemplateProperty, value); }
    }

    /// <summary>A series: its points are read from ItemsSource through XBindingPath / YBindingPath.</summary>
    public abstract class ChartSeries : BindableObject
    {
        internal event EventHandler Changed;
        static BindableProperty P<T>(string name) => BindableProperty.Create(name, typeof(T), typeof(ChartSeries), null, propertyChanged: (b, o, n) => ((ChartSeries)b).OnChanged(o, n));
        public static readonly BindableProperty ItemsSourceProperty = P<IEnumerable>(nameof(ItemsSource));
        public static readonly BindableProperty XBindingPathProperty = P<string>(nameof(XBindingPath));
        public static readonly BindableProperty YBindingPathProperty = P<string>(nameof(YBindingPath));
        public static readonly BindableProperty DataMarkerProperty = P<ChartDataMarker>(nameof(DataMarker));
        public IEnumerable ItemsSource { get => (IEnumerable)GetValue(ItemsSourceProperty); set => SetValue(ItemsSourceProperty, value); }
        public string XBindingPath { get => (string)GetValue(XBindingPathProperty); set => SetValue(XBindingPathProperty, value); }
        public string YBindingPath { get => (string)GetValue(YBindingPathProperty); set => SetValue(YBindingPathProperty, value); }
        public ChartDataMarker DataMarker { get => (ChartDataMarker)GetValue(DataMarkerProperty); set => SetValue(DataMarkerProperty, value); }

        void OnChanged(object oldValue, object newValue)
        {
            if (oldValue is INotifyCollectionChanged o) o.CollectionChanged -= Raise;
            if (newValue is INotifyCollectionChanged n) n.CollectionChanged += Raise;
            Changed?.Invoke(this, EventArgs.Empty);
        }
        void Raise(object sender, EventArgs e) => Changed?.Invoke(this, EventArgs.Empty);

        internal static object Read(object item, string path) =>
            string.IsNullOrEmpty(path) || item == null ? null : item.GetType().GetProperty(path)?.GetValue(item);
    }

    public class ColumnSeries : ChartSeries { }
    public class PieSeries : ChartSeries { }
    public class DoughnutSeries : PieSeries { }

    public class ChartSeriesCollection : ObservableCollection<ChartSeries> { }

    /// <summary>Shows every point of every series as a Label "x: y".</summary>
    [ContentProperty(nameof(Series))]
    public class SfChart : ContentView
    {
        /// <summary>
        /// Both axes are only stored; Render never reads them, unlike Syncfusion's SfChart, which
        /// draws its primary and secondary axes.
        /// </summary>
        public static readonly BindableProperty PrimaryAxisProperty = BindableProperty.Create(nameof(PrimaryAxis), typeof(ChartAxis), typeof(SfChart));
        public static readonly BindableProperty SecondaryAxisProperty = BindableProperty.Create(nameof(SecondaryAxis), typeof(ChartAxis), typeof(SfChart));
        public ChartAxis PrimaryAxis { get => (ChartAxis)GetValue(PrimaryAxisProperty); set => SetValue(PrimaryAxisProperty, value); }
        public ChartAxis SecondaryAxis { get => (ChartAxis)GetValue(SecondaryAxisProperty); set => SetValue(SecondaryAxisProperty, value); }
        public ChartSeriesCollection Series { get; } = new ChartSeriesCollection();

        readonly StackLayout points = new StackLayout { Spacing = 0 };

        public SfChart()
        {
            Content = points;
            Series.CollectionChanged += (s, e) =>
            {
                foreach (ChartSeries series in e.NewItems ?? new ChartSeries[0])
                {
                    SetInheritedBindingContext(series, BindingContext);
                    series.Changed += (ss, se) => Render();
                }
                Render();
            };
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            foreach (var series in Series) SetInheritedBindingContext(series, BindingContext);
        }

        void Render()
        {
            points.Children.Clear();
            // Each point becomes one text Label, whatever the series type, and DataMarker is never
            // read, unlike Syncfusion's SfChart, which draws columns, pie or doughnut slices and
            // marker labels.
            foreach (var series in Series)
                foreach (var item in series.ItemsSource?.Cast<object>() ?? Enumerable.Empty<object>())
                    points.Children.Add(new Label { Text = $"{ChartSeries.Read(item, series.XBindingPath)}: {ChartSeries.Read(item, series.YBindingPath)}" });
        }
    }
}
