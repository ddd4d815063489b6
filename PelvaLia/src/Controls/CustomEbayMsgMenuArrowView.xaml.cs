/*
 * Shows a row of right-arrow images, one per level of the bound MenuLevel, and hides itself when
 * the level is not above zero. Setting MenuLevel runs the static change handler, which rebuilds
 * the arrows inside horizontalIndicator from scratch and then widens the view to fit them.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PelvaLia.Controls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CustomEbayMsgMenuArrowView : ContentView
    {
        public static readonly BindableProperty MenuLevelProperty = BindableProperty.Create("MenuLevel", typeof(int), typeof(CustomEbayMsgMenuArrowView), null, BindingMode.OneWay, null, OnMenuLevelPropertyChanged);

        public CustomEbayMsgMenuArrowView()
        {
            InitializeComponent();

            HorizontalOptions = LayoutOptions.End;
        }

        public int MenuLevel
        {
            get
            {
                return (int)GetValue(MenuLevelProperty);
            }
            set
            {
                SetValue(MenuLevelProperty, value);
            }
        }

        static void OnMenuLevelPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var control = (CustomEbayMsgMenuArrowView)bindable;

            // Clearing and hiding first means a null or non-positive level leaves the view empty
            // and invisible, and a new level never stacks onto old arrows.
            control.horizontalIndicator.Children.Clear();
            control.IsVisible = false;

            if (newValue != null)
            {

                var newMenuLevel = (int)newValue;


                if (newMenuLevel > 0)
                {
                    control.IsVisible = true;

                    #region Horizontal Indicator

                    var TotalWidth = 0D;

                    for (int index = 0; index < newMenuLevel; index++)
                    {
                        var arrow = new Image()
                        {
                            HeightRequest = 12,
                            WidthRequest = 12,
                            HorizontalOptions = LayoutOptions.End,
                            Source = "ic_ebaymsg_arrowright.png",
                        };

                        control.horizontalIndicator.Children.Add(arrow);

                        // Each arrow adds 15 here, and the next step adds another 12 per arrow.
                        TotalWidth += 15;
                    }

                    // For a level of 3 the width is 45 + 36 = 81.
                    control.WidthRequest = TotalWidth + (12 * newMenuLevel);

                    #endregion

                }
            }
        }
    }
}
