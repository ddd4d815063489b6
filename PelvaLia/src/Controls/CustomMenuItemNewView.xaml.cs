/*
 * Displays one menu entry as a label and an icon. Its text, icon, colours and font size are fixed
 * through the constructor, and it runs a caller-supplied action when clicked.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PelvaLia.Controls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CustomMenuItemNewView : ContentView
    {
        public string MenuItemText { get; private set; }
        public string MenuItemIcon { get; private set; }
        /// <summary>
        /// The setter is public, so the action can be swapped after construction, and the click
        /// handler reads whatever is set at click time.
        /// </summary>
        public Action ClickedAction { get; set; }
        /// <summary>
        /// Position of the item within the list it came from, as given by the caller.
        /// </summary>
        public int MenuItemIndex { get; private set; }
        public Color MenuItemBackgroundColor { get; private set; }
        public Color TitleFontColor { get; private set; }
        public double TitleFontSize { get; private set; } = 12;

        public CustomMenuItemNewView(string menuItemText, string menuItemIcon, Action clickedAction, int menuItemIndex, Color menuItemBackgroundColor, double titleFontSize, Color titleFontColor)
        {
            // Must run before SetUpColorScheme, because that method writes to the named label and
            // image that this call creates.
            InitializeComponent();
            MenuItemText = menuItemText;
            MenuItemIcon = menuItemIcon;
            MenuItemIndex = menuItemIndex;
            MenuItemBackgroundColor = menuItemBackgroundColor;
            TitleFontSize = titleFontSize;
            TitleFontColor = titleFontColor;
            ClickedAction = clickedAction;

            SetUpColorScheme();
        }

        private void SetUpColorScheme()
        {
            menuItemTextLabel.FontSize = TitleFontSize;
            menuItemTextLabel.TextColor = TitleFontColor;
            menuItemTextLabel.Text = MenuItemText;
            menuItemTextLabel.BackgroundColor = MenuItemBackgroundColor;
            // The icon string becomes an image source through ImageSource's implicit conversion
            // from string.
            menuItemIconImage.Source = (ImageSource)MenuItemIcon;
        }

        private void OnMenuItemClicked(object sender, System.EventArgs e)
        {
            // A null action makes the click do nothing.
            ClickedAction?.Invoke();
        }
    }
}
