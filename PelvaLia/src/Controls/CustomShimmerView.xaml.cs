/*
 * Shows a view supplied through SfShimmerContent as its own content and exposes an IsActive flag
 * for bindings.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PelvaLia.Controls
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class CustomShimmerView : ContentView
	{
        public static readonly BindableProperty SfShimmerContentProperty = BindableProperty.Create(nameof(SfShimmerContent), typeof(View), typeof(CustomShimmerView), default, BindingMode.OneWay,
            propertyChanged: (bindable, value, newValue) => {
                // Only a non-null view replaces Content, so clearing SfShimmerContent leaves the
                // previous view on screen.
                if (newValue != null)
                {
                    (bindable as CustomShimmerView).Content = (View)newValue;
                }
            });

        public View SfShimmerContent
        {
            get { return (View)GetValue(SfShimmerContentProperty); }
            set { SetValue(SfShimmerContentProperty, value); }
        }

        /// <summary>
        /// IsActive is one-way and defaults to false. Its change callback writes the new value back
        /// into the same property.
        /// </summary>
        public static readonly BindableProperty IsActiveProperty = BindableProperty.Create(nameof(IsActive), typeof(bool), typeof(CustomShimmerView), default, BindingMode.OneWay,
            propertyChanged: (bindable, value, newValue) => {
                if (newValue != null)
                {
                    (bindable as CustomShimmerView).IsActive = (bool)newValue;
                }
            });

        public bool IsActive
        {
            get { return (bool)GetValue(IsActiveProperty); }
            set { SetValue(IsActiveProperty, value); }
        }

        public CustomShimmerView ()
		{
			// Loads the XAML layout. A SfShimmerContent set afterwards replaces whatever Content
			// the XAML defined.
			InitializeComponent ();
		}
	}
}
