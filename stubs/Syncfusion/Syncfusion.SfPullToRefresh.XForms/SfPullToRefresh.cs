// Stands in for Syncfusion's Syncfusion.Xamarin.SfPullToRefresh package (SfPullToRefresh control).
using System;
using Xamarin.Forms;

namespace Syncfusion.SfPullToRefresh.XForms
{
    public enum TransitionType { Push, SlideOnTop }

    /// <summary>Shows PullableContent; a pull (StartRefresh) sets IsRefreshing and raises Refreshing.</summary>
    public class SfPullToRefresh : ContentView
    {
        public static readonly BindableProperty PullableContentProperty = BindableProperty.Create(nameof(PullableContent), typeof(View), typeof(SfPullToRefresh), null,
            propertyChanged: (b, o, n) => ((SfPullToRefresh)b).Content = (View)n);
        public static readonly BindableProperty IsRefreshingProperty = BindableProperty.Create(nameof(IsRefreshing), typeof(bool), typeof(SfPullToRefresh), false, BindingMode.TwoWay);
        public static readonly BindableProperty TransitionModeProperty = BindableProperty.Create(nameof(TransitionMode), typeof(TransitionType), typeof(SfPullToRefresh), TransitionType.SlideOnTop);
        /// <summary>
        /// PullingThreshold and the other settings below are stored but never read. This stub has
        /// no drag gesture, so only StartRefresh starts a refresh, whereas Syncfusion's control
        /// starts one when the content is pulled past the threshold.
        /// </summary>
        public static readonly BindableProperty PullingThresholdProperty = BindableProperty.Create(nameof(PullingThreshold), typeof(double), typeof(SfPullToRefresh), 200d);
        public static readonly BindableProperty RefreshContentHeightProperty = BindableProperty.Create(nameof(RefreshContentHeight), typeof(double), typeof(SfPullToRefresh), 48d);
        public static readonly BindableProperty RefreshContentWidthProperty = BindableProperty.Create(nameof(RefreshContentWidth), typeof(double), typeof(SfPullToRefresh), 48d);
        public static readonly BindableProperty ProgressStrokeColorProperty = BindableProperty.Create(nameof(ProgressStrokeColor), typeof(Color), typeof(SfPullToRefresh), Color.Default);
        public static readonly BindableProperty ProgressStrokeWidthProperty = BindableProperty.Create(nameof(ProgressStrokeWidth), typeof(double), typeof(SfPullToRefresh), 3d);

        public View PullableContent { get => (View)GetValue(PullableContentProperty); set => SetValue(PullableContentProperty, value); }
        public bool IsRefreshing { get => (bool)GetValue(IsRefreshingProperty); set => SetValue(IsRefreshingProperty, value); }
        public TransitionType TransitionMode { get => (TransitionType)GetValue(TransitionModeProperty); set => SetValue(TransitionModeProperty, value); }
        public double PullingThreshold { get => (double)GetValue(PullingThresholdProperty); set => SetValue(PullingThresholdProperty, value); }
        public double RefreshContentHeight { get => (double)GetValue(RefreshContentHeightProperty); set => SetValue(RefreshContentHeightProperty, value); }
        public double RefreshContentWidth { get => (double)GetValue(RefreshContentWidthProperty); set => SetValue(RefreshContentWidthProperty, value); }
        public Color ProgressStrokeColor { get => (Color)GetValue(ProgressStrokeColorProperty); set => SetValue(ProgressStrokeColorProperty, value); }
        public double ProgressStrokeWidth { get => (double)GetValue(ProgressStrokeWidthProperty); set => SetValue(ProgressStrokeWidthProperty, value); }

        public event EventHandler Refreshing;

        /// <summary>The pull gesture: ignored while a refresh is running.</summary>
        public void StartRefresh()
        {
            if (IsRefreshing) return;
            IsRefreshing = true;
            Refreshing?.Invoke(this, EventArgs.Empty);
        }
    }
}
