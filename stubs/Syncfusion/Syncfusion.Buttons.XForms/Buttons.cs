// Stands in for Syncfusion's Syncfusion.Xamarin.Buttons package (SfButton, SfCheckBox, SfRadioButton, SfRadioGroup, SfSwitch).
using System;
using System.Linq;
using Xamarin.Forms;

namespace Syncfusion.XForms.Buttons
{
    public enum VisualType { Default, Material, Cupertino, Fluent }

    public class StateChangedEventArgs : EventArgs { public bool? IsChecked { get; internal set; } }
    public class SwitchStateChangingEventArgs : EventArgs { public bool? NewValue { get; internal set; } public bool Cancel { get; set; } }
    public class SwitchStateChangedEventArgs : EventArgs { public bool? NewValue { get; internal set; } }

    /// <summary>Shown as a Forms Button carrying the text; a click raises Clicked.</summary>
    public class SfButton : ContentView
    {
        public static readonly BindableProperty TextProperty = BindableProperty.Create(nameof(Text), typeof(string), typeof(SfButton), null, propertyChanged: (b, o, n) => ((SfButton)b).Refresh());
        public static readonly BindableProperty FontSizeProperty = BindableProperty.Create(nameof(FontSize), typeof(double), typeof(SfButton), 14d, propertyChanged: (b, o, n) => ((SfButton)b).button.FontSize = (double)n);
        public string Text { get => (string)GetValue(TextProperty); set => SetValue(TextProperty, value); }
        [TypeConverter(typeof(FontSizeConverter))]
        public double FontSize { get => (double)GetValue(FontSizeProperty); set => SetValue(FontSizeProperty, value); }

        public event EventHandler Clicked;
        protected readonly Button button = new Button();

        public SfButton()
        {
            button.Clicked += (s, e) => OnClicked();
            Content = button;
        }

        protected virtual void OnClicked() => Clicked?.Invoke(this, EventArgs.Empty);
        protected virtual string Caption => Text;
        protected void Refresh() => button.Text = Caption;
    }

    /// <summary>A click toggles IsChecked and raises StateChanged. Shown as "[x] Text" / "[ ] Text".</summary>
    public class SfCheckBox : SfButton
    {
        public static readonly BindableProperty IsCheckedProperty = BindableProperty.Create(nameof(IsChecked), typeof(bool?), typeof(SfCheckBox), false, BindingMode.TwoWay,
            propertyChanged: (b, o, n) => ((SfCheckBox)b).OnStateChanged((bool?)n));
        /// <summary>
        /// CheckedColor is stored but never read when the box is drawn here, unlike Syncfusion's
        /// SfCheckBox, which colours the checked box with it.
        /// </summary>
        public static readonly BindableProperty CheckedColorProperty = BindableProperty.Create(nameof(CheckedColor), typeof(Color), typeof(SfCheckBox), Color.Default);
        public bool? IsChecked { get => (bool?)GetValue(IsCheckedProperty); set => SetValue(IsCheckedProperty, value); }
        public Color CheckedColor { get => (Color)GetValue(CheckedColorProperty); set => SetValue(CheckedColorProperty, value); }

        public event EventHandler<StateChangedEventArgs> StateChanged;

        public SfCheckBox() => Refresh();

        /// <summary>
        /// The state appears only as a text prefix on a plain Forms Button, unlike Syncfusion's
        /// SfCheckBox, which draws a check box glyph beside the text.
        /// </summary>
        protected override string Caption => (IsChecked == true ? "[x] " : IsChecked == false ? "[ ] " : "[-] ") + Text;
        protected override void OnClicked() { IsChecked = IsChecked != true; base.OnClicked(); }

        protected virtual void OnStateChanged(bool? value)
        {
            Refresh();
            StateChanged?.Invoke(this, new StateChangedEventArgs { IsChecked = value });
        }
    }

    /// <summary>Checking one radio button unchecks the others of its SfRadioGroup. Shown as "(o) Text" / "( ) Text".</summary>
    public class SfRadioButton : SfCheckBox
    {
        protected override string Caption => (IsChecked == true ? "(o) " : "( ) ") + Text;
        protected override void OnClicked() { if (IsChecked != true) IsChecked = true; }

        protected override void OnStateChanged(bool? value)
        {
            if (value == true && Parent is SfRadioGroup group)
                foreach (var other in group.Children.OfType<SfRadioButton>().Where(r => r != this)) other.IsChecked = false;
            base.OnStateChanged(value);
        }
    }

    public class SfRadioGroup : StackLayout { }

    /// <summary>Shown as a Forms Switch; toggling it raises StateChanging (cancellable) and then StateChanged.</summary>
    public class SfSwitch : ContentView
    {
        public static readonly BindableProperty IsOnProperty = BindableProperty.Create(nameof(IsOn), typeof(bool?), typeof(SfSwitch), false, BindingMode.TwoWay,
            propertyChanged: (b, o, n) => ((SfSwitch)b).OnIsOnChanged((bool?)n));
        public static readonly BindableProperty IsBusyProperty = BindableProperty.Create(nameof(IsBusy), typeof(bool), typeof(SfSwitch), false);
        /// <summary>
        /// VisualType and IsBusy are stored but never read here, so the inner Forms Switch looks
        /// the same for every value, unlike Syncfusion's SfSwitch, which changes its look per
        /// visual type and shows a busy indicator.
        /// </summary>
        public static readonly BindableProperty VisualTypeProperty = BindableProperty.Create(nameof(VisualType), typeof(VisualType), typeof(SfSwitch), VisualType.Default);
        public bool? IsOn { get => (bool?)GetValue(IsOnProperty); set { if (inChanging) setDuringChanging = true; SetValue(IsOnProperty, value); } }
        public bool IsBusy { get => (bool)GetValue(IsBusyProperty); set => SetValue(IsBusyProperty, value); }
        public VisualType VisualType { get => (VisualType)GetValue(VisualTypeProperty); set => SetValue(VisualTypeProperty, value); }

        public event EventHandler<SwitchStateChangingEventArgs> StateChanging;
        public event EventHandler<SwitchStateChangedEventArgs> StateChanged;

        readonly Switch toggle = new Switch();
        bool syncing, setDuringChanging, inChanging;

        public SfSwitch()
        {
            toggle.Toggled += (s, e) => { if (!syncing && e.Value != (IsOn == true)) Toggle(e.Value); };
            Content = toggle;
        }

        /// <summary>The user's toggle. A StateChanging handler may cancel it or set IsOn itself, which then stands.</summary>
        public void Toggle(bool on)
        {
            var changing = new SwitchStateChangingEventArgs { NewValue = on };
            setDuringChanging = false;
            inChanging = true;
            try { StateChanging?.Invoke(this, changing); }
            finally { inChanging = false; }
            if (!changing.Cancel && !setDuringChanging) IsOn = on;
            Sync();
        }

        void OnIsOnChanged(bool? value)
        {
            if (inChanging) setDuringChanging = true;
            Sync();
            StateChanged?.Invoke(this, new SwitchStateChangedEventArgs { NewValue = value });
        }

        void Sync()
        {
            syncing = true;
            toggle.IsToggled = IsOn == true;
            syncing = false;
        }
    }
}
