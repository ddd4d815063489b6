// Stands in for Syncfusion's Syncfusion.Xamarin.SfComboBox package (SfComboBox, namespace Syncfusion.XForms.ComboBox).
using System;
using System.Collections;
using System.Linq;
using Xamarin.Forms;

namespace Syncfusion.XForms.ComboBox
{
    public class SelectionChangingEventArgs : EventArgs { public object Value { get; internal set; } public bool Cancel { get; set; } }

    /// <summary>
    /// Shows its Text on a Button; a click opens the drop-down (one Button per item, by its display text),
    /// choosing one raises SelectionChanging (cancellable) and selects it.
    /// </summary>
    public class SfComboBox : ContentView
    {
        static BindableProperty P<T>(string name, T def = default(T), BindingMode mode = BindingMode.OneWay) =>
            BindableProperty.Create(name, typeof(T), typeof(SfComboBox), def, mode, propertyChanged: (b, o, n) => ((SfComboBox)b).OnChanged(name));

        public static readonly BindableProperty DataSourceProperty = P<IEnumerable>(nameof(DataSource));
        public static readonly BindableProperty DisplayMemberPathProperty = P<string>(nameof(DisplayMemberPath));
        public static readonly BindableProperty SelectedValuePathProperty = P<string>(nameof(SelectedValuePath));
        public static readonly BindableProperty TextProperty = P(nameof(Text), string.Empty, BindingMode.TwoWay);
        public static readonly BindableProperty SelectedIndexProperty = P(nameof(SelectedIndex), -1, BindingMode.TwoWay);
        public static readonly BindableProperty SelectedItemProperty = P<object>(nameof(SelectedItem), null, BindingMode.TwoWay);
        public static readonly BindableProperty SelectedValueProperty = P<object>(nameof(SelectedValue), null, BindingMode.TwoWay);
        public static readonly BindableProperty TextSizeProperty = P(nameof(TextSize), 14d);
        public static readonly BindableProperty DropDownTextSizeProperty = P(nameof(DropDownTextSize), 14d);
        /// <summary>
        /// IsEditableMode, ShowClearButton and ShowBorder are stored but never read here, unlike
        /// Syncfusion's SfComboBox, which lets the user type, shows a clear button and draws a
        /// border.
        /// </summary>
        public static readonly BindableProperty IsEditableModeProperty = P(nameof(IsEditableMode), false);
        public static readonly BindableProperty ShowClearButtonProperty = P(nameof(ShowClearButton), true);
        public static readonly BindableProperty ShowBorderProperty = P(nameof(ShowBorder), true);

        public IEnumerable DataSource { get => (IEnumerable)GetValue(DataSourceProperty); set => SetValue(DataSourceProperty, value); }
        public string DisplayMemberPath { get => (string)GetValue(DisplayMemberPathProperty); set => SetValue(DisplayMemberPathProperty, value); }
        public string SelectedValuePath { get => (string)GetValue(SelectedValuePathProperty); set => SetValue(SelectedValuePathProperty, value); }
        public string Text { get => (string)GetValue(TextProperty); set => SetValue(TextProperty, value); }
        public int SelectedIndex { get => (int)GetValue(SelectedIndexProperty); set => SetValue(SelectedIndexProperty, value); }
        public object SelectedItem { get => GetValue(SelectedItemProperty); set => SetValue(SelectedItemProperty, value); }
        public object SelectedValue { get => GetValue(SelectedValueProperty); set => SetValue(SelectedValueProperty, value); }
        public double TextSize { get => (double)GetValue(TextSizeProperty); set => SetValue(TextSizeProperty, value); }
        public double DropDownTextSize { get => (double)GetValue(DropDownTextSizeProperty); set => SetValue(DropDownTextSizeProperty, value); }
        public bool IsEditableMode { get => (bool)GetValue(IsEditableModeProperty); set => SetValue(IsEditableModeProperty, value); }
        public bool ShowClearButton { get => (bool)GetValue(ShowClearButtonProperty); set => SetValue(ShowClearButtonProperty, value); }
        public bool ShowBorder { get => (bool)GetValue(ShowBorderProperty); set => SetValue(ShowBorderProperty, value); }

        public event EventHandler<SelectionChangingEventArgs> SelectionChanging;

        readonly Button textButton = new Button();
        readonly StackLayout dropDown = new StackLayout { IsVisible = false, Spacing = 0 };
        bool updating;

        public SfComboBox()
        {
            // The text part is a Button, so nothing can be typed even with IsEditableMode set, and
            // the list opens inline below it rather than in a pop-up drop-down as in Syncfusion's
            // SfComboBox.
            textButton.Clicked += (s, e) => { dropDown.IsVisible = !dropDown.IsVisible; RenderDropDown(); };
            Content = new StackLayout { Spacing = 0, Children = { textButton, dropDown } };
        }

        object[] Items => DataSource?.Cast<object>().ToArray() ?? new object[0];
        static object Read(object item, string path) => string.IsNullOrEmpty(path) || item == null ? item : item.GetType().GetProperty(path)?.GetValue(item);
        string DisplayText(object item) => Read(item, DisplayMemberPath)?.ToString() ?? string.Empty;
        object ValueOf(object item) => Read(item, SelectedValuePath);

        void OnChanged(string name)
        {
            if (updating) return;
            updating = true;
            try
            {
                var items = Items;
                switch (name)
                {
                    case nameof(SelectedIndex): case nameof(DataSource):
                        if (SelectedIndex >= 0 && SelectedIndex < items.Length) Apply(items[SelectedIndex], SelectedIndex);
                        break;
                    case nameof(SelectedItem):
                        Apply(SelectedItem, Array.IndexOf(items, SelectedItem));
                        break;
                    case nameof(SelectedValue):
                        int i = Array.FindIndex(items, item => Equals(ValueOf(item), SelectedValue));
                        if (i >= 0) Apply(items[i], i);
                        break;
                }
            }
            finally { updating = false; }
            textButton.Text = Text;
            textButton.FontSize = TextSize;
            RenderDropDown();
        }

        void Apply(object item, int index)
        {
            SelectedIndex = index;
            SelectedItem = item;
            SelectedValue = item == null ? null : ValueOf(item);
            if (item != null) Text = DisplayText(item);
        }

        void RenderDropDown()
        {
            dropDown.Children.Clear();
            if (!dropDown.IsVisible) return;
            foreach (var item in Items)
            {
                var option = new Button { Text = DisplayText(item), FontSize = DropDownTextSize };
                option.Clicked += (s, e) => Choose(item);
                dropDown.Children.Add(option);
            }
        }

        /// <summary>Chooses the item shown with this text, as a tap in the drop-down does. False when no item shows it.</summary>
        public bool SelectByText(string text)
        {
            var item = Items.FirstOrDefault(i => DisplayText(i) == text);
            if (item == null) return false;
            Choose(item);
            return true;
        }

        void Choose(object item)
        {
            dropDown.IsVisible = false;
            var changing = new SelectionChangingEventArgs { Value = item };
            SelectionChanging?.Invoke(this, changing);
            if (!changing.Cancel) SelectedItem = item;
            RenderDropDown();
        }
    }
}
