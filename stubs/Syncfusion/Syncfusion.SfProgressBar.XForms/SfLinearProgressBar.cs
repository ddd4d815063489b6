// Stands in for Syncfusion's Syncfusion.Xamarin.SfProgressBar package (SfLinearProgressBar, namespace Syncfusion.XForms.ProgressBar).
using Xamarin.Forms;

namespace Syncfusion.XForms.ProgressBar
{
    /// <summary>Shown as a Forms ProgressBar; an indeterminate bar has no fixed progress to show.</summary>
    public class SfLinearProgressBar : ContentView
    {
        public static readonly BindableProperty IsIndeterminateProperty = BindableProperty.Create(nameof(IsIndeterminate), typeof(bool), typeof(SfLinearProgressBar), false);
        public bool IsIndeterminate { get => (bool)GetValue(IsIndeterminateProperty); set => SetValue(IsIndeterminateProperty, value); }

        public SfLinearProgressBar() => Content = new Xamarin.Forms.ProgressBar();
    }
}
