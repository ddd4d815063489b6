/*
 * Renders a row of tab buttons from a bindable list of items and keeps a two-way selected index in
 * sync with them. Assigning TabButtonsSource rebuilds the buttons, giving each its position as tab
 * index and grid column, plus the current colors and font settings. Clicking a button writes its
 * index back to SelectedTabIndex. Each change of SelectedTabIndex raises SelectedTabIndexChanged
 * and then passes the new index to every button so it can update its own state. Color and font
 * properties are read only while buttons are built, so they need to be set before the source.
 */
using System;
using System.Collections;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System.Collections.Generic;

namespace PelvaLia.Controls
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class CustomSegmentedView : ContentView
	{
        public static readonly BindableProperty PrimaryColorProperty = BindableProperty.Create(nameof(PrimaryColor), typeof(Color), typeof(CustomSegmentedView), Color.CornflowerBlue, BindingMode.OneWay);

        public Color PrimaryColor
        {
            get { return (Color)GetValue(PrimaryColorProperty); }
            set { SetValue(PrimaryColorProperty, value); }
        }

        public static readonly BindableProperty SecondaryColorProperty = BindableProperty.Create(nameof(SecondaryColor), typeof(Color), typeof(CustomSegmentedView), Color.White, BindingMode.OneWay);

        public Color SecondaryColor
        {
            get { return (Color)GetValue(SecondaryColorProperty); }
            set { SetValue(SecondaryColorProperty, value); }
        }

        public static readonly BindableProperty TitleFontSizeProperty = BindableProperty.Create(nameof(TitleFontSize), typeof(double), typeof(CustomSegmentedView), default, BindingMode.OneWay);

        public double TitleFontSize
        {
            get { return (double)GetValue(TitleFontSizeProperty); }
            set { SetValue(TitleFontSizeProperty, value); }
        }

        public static readonly BindableProperty TitleFontColorProperty = BindableProperty.Create(nameof(TitleFontColor), typeof(Color), typeof(CustomSegmentedView), Color.Black, BindingMode.OneWay);

        public Color TitleFontColor
        {
            get { return (Color)GetValue(TitleFontColorProperty); }
            set { SetValue(TitleFontColorProperty, value); }
        }

        /// <summary>
        /// The default binding mode is two-way, so an index set by a button's click handler also
        /// flows back to a bound source. The callback raises the event before updating the buttons,
        /// and it treats every child of the holder as a CustomTabButton.
        /// </summary>
        public static readonly BindableProperty SelectedTabIndexProperty = BindableProperty.Create(propertyName: nameof(SelectedTabIndex), returnType: typeof(int), declaringType: typeof(CustomSegmentedView), defaultValue: default(int), defaultBindingMode: BindingMode.TwoWay,
            propertyChanged: (bindable, value, newValue) => {
                (bindable as CustomSegmentedView).SendSelectedTabIndexChangedEvent();

                foreach (var item in (bindable as CustomSegmentedView).TabButtonHolder.Children)
                {
                    (item as CustomTabButton).UpdateTabButtonState((bindable as CustomSegmentedView).SelectedTabIndex);
                }
            });

        public int SelectedTabIndex
        {
            get { return (int)GetValue(SelectedTabIndexProperty); }
            set { SetValue(SelectedTabIndexProperty, value); }
        }

        public static readonly BindableProperty TabButtonsSourceProperty = BindableProperty.Create(nameof(TabButtonsSource), typeof(IEnumerable), typeof(CustomSegmentedView), null, BindingMode.TwoWay,
            propertyChanged: OnTabButtonsPropertyChanged);

        public IEnumerable TabButtonsSource
        {
            get { return (IEnumerable)GetValue(TabButtonsSourceProperty); }
            set { SetValue(TabButtonsSourceProperty, value); }
        }

        /// <summary>
        /// Rebuilds the buttons from scratch for each new source, and a null source just clears
        /// them. Items are shown through their ToString text.
        /// </summary>
        private static void OnTabButtonsPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            if (newValue != null)
            {
                (bindable as CustomSegmentedView).TabButtonHolder.Children?.Clear();

                int counter = 0;

                foreach (var item in (IEnumerable)newValue)
                {
                    // The last argument marks as initially selected the button whose position
                    // matches the current SelectedTabIndex.
                    CustomTabButton TabButton = new CustomTabButton(item.ToString(), counter,
                                                                    (bindable as CustomSegmentedView).PrimaryColor, (bindable as CustomSegmentedView).SecondaryColor,
                                                                    (bindable as CustomSegmentedView).TitleFontSize, (bindable as CustomSegmentedView).TitleFontColor,
                                                                    counter == (bindable as CustomSegmentedView).SelectedTabIndex);

                    TabButton.TabButtonClicked += (sender, args) =>
                    {
                        (bindable as CustomSegmentedView).SelectedTabIndex = (sender as CustomTabButton).TabIndex;
                    };

                    // Post-increment places this button in column counter and advances counter for
                    // the next item, so tab index and column stay equal.
                    Grid.SetColumn(TabButton, counter++);

                    (bindable as CustomSegmentedView).TabButtonHolder.Children.Add(TabButton);
                }

                // With three items the valid indices are 0 to 2, so a stored index of 3 falls back
                // to 0. An empty source gives Count - 1 = -1, which leaves an index of 0
                // unchanged.
                if ((bindable as CustomSegmentedView).SelectedTabIndex > (bindable as CustomSegmentedView).TabButtonHolder.Children.Count - 1)
                {
                    (bindable as CustomSegmentedView).SelectedTabIndex = 0;
                }
            }
            else
            {
                (bindable as CustomSegmentedView).TabButtonHolder.Children?.Clear();
            }
        }

        public event EventHandler<SelectedTabIndexEventArgs> SelectedTabIndexChanged;

        /// <summary>
        /// Wraps the current index in new event args. Nothing is raised when no handler is
        /// attached.
        /// </summary>
        void SendSelectedTabIndexChangedEvent()
        {
            SelectedTabIndexEventArgs args = new SelectedTabIndexEventArgs();
            args.SelectedTabIndex = SelectedTabIndex;

            SelectedTabIndexChanged?.Invoke(this, args);
        }

        public CustomSegmentedView ()
		{
			InitializeComponent ();
		}
	}

    public class SelectedTabIndexEventArgs : EventArgs
    {
        public int SelectedTabIndex { get; set; }
    }
}
