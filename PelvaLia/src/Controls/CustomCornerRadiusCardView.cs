/*
 * A shadowless Frame with the CornerRadiusCardViewBackgroundColor resource as background and
 * rounded corners of radius 6 on iOS and Android.
 */
using Xamarin.Forms;

namespace PelvaLia.Controls
{
    public class CustomCornerRadiusCardView : Frame
    {
        public CustomCornerRadiusCardView()
        {
            HasShadow = false;
            BackgroundColor = (Color)Application.Current.Resources["CornerRadiusCardViewBackgroundColor"];

            // Any other platform keeps the default Frame corner radius.
            if (Device.RuntimePlatform == Device.iOS)
            {
                CornerRadius = 6;
            }
            else if (Device.RuntimePlatform == Device.Android)
            {
                CornerRadius = 6;
            }
        }
    }
}
