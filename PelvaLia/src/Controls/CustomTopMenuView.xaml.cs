/*
 * Turns a bound sequence of items into a horizontal row of tab buttons, one per item, labelled
 * with each item's ToString text and placed in successive grid columns of TabButtonHolder. The
 * bindable SelectedTabIndex is the shared state: a button tap writes it, its change handler pushes
 * it to every button, and only then is Clicked raised with the new index. Colors and font settings
 * are copied into each button when the source is assigned, so they should be set before
 * TabButtonsSource.
 */
using System.Collections.Generic;
using CarouselView.FormsPlugin.Abstractions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Essentials;

namespace PelvaLia.Controls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CustomTopMenuView : ContentView
    {
        #region Properties
        /// <summary>
        /// Raised after a tab tap has already stored the tapped button's index in SelectedTabIndex,
        /// so handlers read the new selection from the event args.
        /// </summary>
        public event System.EventHandler<CustomTopMenuClickedEventArgs> Clicked;
        public event System.EventHandler<System.EventArgs> RightMenuTapped;
        /// <summary>
        /// These colors, like the title font size and color, have no change handler; existing
        /// buttons keep the values they were built with until TabButtonsSource is assigned again.
        /// </summary>
        public static readonly BindableProperty PrimaryColorProperty =
            BindableProperty.Create(nameof(PrimaryColor), typeof(Color), typeof(CustomTopMenuView), defaultValue: Color.CornflowerBlue, defaultBindingMode: BindingMode.TwoWay);

        public static readonly BindableProperty SecondaryColorProperty =
            BindableProperty.Create(nameof(SecondaryColor), typeof(Color), typeof(CustomTopMenuView), defaultValue: Color.White, defaultBindingMode: BindingMode.TwoWay);

        public static readonly BindableProperty TitleFontSizeProperty =
        BindableProperty.Create(nameof(TitleFontSize), typeof(double), typeof(CustomTopMenuView), defaultValue: null, defaultBindingMode: BindingMode.TwoWay);

        public static readonly BindableProperty TitleFontColorProperty =
            BindableProperty.Create(nameof(TitleFontColor), typeof(Color), typeof(CustomTopMenuView), defaultValue: Color.Black, defaultBindingMode: BindingMode.TwoWay);

        public static readonly BindableProperty SelectedTabIndexProperty =
            BindableProperty.Create(nameof(SelectedTabIndex), typeof(int), typeof(CustomTopMenuView), defaultValue:0,
                propertyChanged: (bindable, value, newValue) =>
                {
                    // Runs only when the index actually changes; each child is cast to
                    // CustomTopMenuButton, so TabButtonHolder must hold nothing else.
                    foreach (CustomTopMenuButton view in ((CustomTopMenuView)bindable).TabButtonHolder.Children as IEnumerable<View>)
                    {
                        view.UpdateTabButtonState(((CustomTopMenuView)bindable).SelectedTabIndex);
                    }
                }
            );

        public static readonly BindableProperty TabButtonsSourceProperty =
            BindableProperty.Create(nameof(TabButtonsSource),
            typeof(System.Collections.IEnumerable), typeof(CustomTopMenuView),
            defaultBindingMode: BindingMode.OneWay,
            propertyChanged: OnTabButtonsPropertyChanged);

        /// <summary>
        /// Rebuilds every button from scratch on each new source; a null source just empties the
        /// holder.
        /// </summary>
        private static void OnTabButtonsPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            if (newValue != null)
            {
                (((CustomTopMenuView)bindable).TabButtonHolder.Children as ICollection<View>)?.Clear();
                var buttonHeight = 60;
                var extraWidth = 20;
                var newTabButtonsSource = newValue as System.Collections.IEnumerable;
                // Width splits the screen width in device-independent units, minus a 20-unit
                // margin, evenly across the items: a 1080-pixel screen at density 3 gives 360
                // units, minus 20 is 340, so four tabs get 85 each.
                var calculatedWidth = ((DeviceDisplay.MainDisplayInfo.Width / DeviceDisplay.MainDisplayInfo.Density) - extraWidth) / newTabButtonsSource.GetCount();
                // Eight tabs on that screen would get 42.5, which is raised to the 60-unit floor,
                // so the row may overflow the screen.
                if (calculatedWidth < buttonHeight)
                {
                    calculatedWidth = buttonHeight;
                }

                var columnCounter = 0;
                foreach (object tabButton in newTabButtonsSource)
                {

                    // The button's index is its position in the source, and it starts selected
                    // when that position equals the current SelectedTabIndex.
                    var moreTabButton = new CustomTopMenuButton(tabButton.ToString(), columnCounter, ((CustomTopMenuView)bindable).PrimaryColor, ((CustomTopMenuView)bindable).SecondaryColor, ((CustomTopMenuView)bindable).TitleFontSize, ((CustomTopMenuView)bindable).TitleFontColor, columnCounter == ((CustomTopMenuView)bindable).SelectedTabIndex);
                    // The index is stored before the event is raised so SendClickedEvent reports
                    // the tapped tab; tapping the already selected tab still raises Clicked.
                    moreTabButton.TabButtonClicked += (sender, args) =>
                    {
                        ((CustomTopMenuView)bindable).SelectedTabIndex = ((CustomTopMenuButton)sender).TabIndex;
                        ((CustomTopMenuView)bindable).SendClickedEvent();
                    };
                    moreTabButton.WidthRequest = calculatedWidth;
                    Grid.SetColumn(moreTabButton, columnCounter++);
                    (((CustomTopMenuView)bindable).TabButtonHolder.Children as ICollection<View>).Add(moreTabButton);
                }
                // A selection past the last new button is reset to 0, and that change refreshes
                // the button states through the SelectedTabIndex handler; with three tabs, an
                // index of 5 becomes 0.
                if (((CustomTopMenuView)bindable).SelectedTabIndex > (((CustomTopMenuView)bindable).TabButtonHolder.Children as ICollection<View>).Count - 1)
                {
                    ((CustomTopMenuView)bindable).SelectedTabIndex = 0;
                }
            }
            else
            {
                (((CustomTopMenuView)bindable).TabButtonHolder.Children as ICollection<View>)?.Clear();
            }
        }
        
        
        #endregion

        public CustomTopMenuView()
        {
            InitializeComponent();
        }

        #region Properties
        public Color PrimaryColor
        {
            get { return (Color)GetValue(PrimaryColorProperty); }
            set { SetValue(PrimaryColorProperty, value); }
        }

        public Color SecondaryColor
        {
            get { return (Color)GetValue(SecondaryColorProperty); }
            set { SetValue(SecondaryColorProperty, value); }
        }

        public double TitleFontSize
        {
            get { return (double)GetValue(TitleFontSizeProperty); }
            set { SetValue(TitleFontSizeProperty, value); }
        }


        public Color TitleFontColor
        {
            get { return (Color)GetValue(TitleFontColorProperty); }
            set { SetValue(TitleFontColorProperty, value); }
        }


        public int SelectedTabIndex
        {
            get { return (int)GetValue(SelectedTabIndexProperty); }
            set { SetValue(SelectedTabIndexProperty, value); }
        }

        public System.Collections.IEnumerable TabButtonsSource
        {
            get { return (System.Collections.IEnumerable)GetValue(TabButtonsSourceProperty); }
            set { SetValue(TabButtonsSourceProperty, value); }
        }
        #endregion

        private void SendClickedEvent()
        {
            CustomTopMenuClickedEventArgs e = new CustomTopMenuClickedEventArgs();
            e.SelectedTabIndex = this.SelectedTabIndex;
            this.Clicked?.Invoke(this, e);
        }

        /// <summary>
        /// Re-raises the tap with this view as sender and empty args, so subscribers never see the
        /// original sender or args.
        /// </summary>
        private void OnRightMenuTapped(object sender, System.EventArgs e)
        {
            this.RightMenuTapped?.Invoke(this, System.EventArgs.Empty);
        }
    }

    /// <summary>
    /// Carries the tab index that was current when Clicked fired.
    /// </summary>
    public class CustomTopMenuClickedEventArgs : System.EventArgs
    {
        public int SelectedTabIndex { get; set; }
    }
}
