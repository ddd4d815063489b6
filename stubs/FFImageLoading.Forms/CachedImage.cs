// Stand-in for FFImageLoading.Forms: CachedImage is a Forms Image that also keeps its LoadingPlaceholder (nothing is drawn on the headless phone).
using Xamarin.Forms;

namespace FFImageLoading.Forms
{
    public class CachedImage : Image
    {
        public static readonly BindableProperty LoadingPlaceholderProperty =
            BindableProperty.Create(nameof(LoadingPlaceholder), typeof(ImageSource), typeof(CachedImage));

        public ImageSource LoadingPlaceholder
        {
            get => (ImageSource)GetValue(LoadingPlaceholderProperty);
            set => SetValue(LoadingPlaceholderProperty, value);
        }
    }
}

namespace FFImageLoading.Forms.Platform
{
    // The Android renderer's registration; images need no renderer on the headless phone.
    public static class CachedImageRenderer
    {
        public static void Init(bool? enableFastRenderer) { }
    }
}
