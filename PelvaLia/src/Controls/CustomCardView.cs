/*
 * A flat Frame used as a card: no shadow and a border in the page background colour, with a corner
 * radius of 1 on iOS and 0 on Android.
 */
using Xamarin.Forms;

namespace PelvaLia.Controls
{
    /// <summary>
    /// 卡片类自定义控件（适应不同平台，设置虚拟）
    /// </summary>
    public class CustomCardView : Frame
    {
        public CustomCardView()
        {
            // Other platforms keep the Frame defaults. Both branches throw if
            // PageDefaultBackgroundColor is missing from the application resources.
            if (Device.RuntimePlatform == Device.iOS)
            {
                HasShadow = false;
                BorderColor = (Color)Application.Current.Resources["PageDefaultBackgroundColor"];
                CornerRadius = 1;
            }
            else if (Device.RuntimePlatform == Device.Android)
            {
                HasShadow = false;
                BorderColor = (Color)Application.Current.Resources["PageDefaultBackgroundColor"];
                CornerRadius = 0;
            }
        }
    }
}
