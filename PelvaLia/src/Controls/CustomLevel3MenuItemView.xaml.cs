/*
 * A third-level menu entry whose constructor stores its text, index, colors and font size and
 * copies them onto the label and frame; a click raises MenuItemClicked with this view as sender.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PelvaLia.Controls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CustomLevel3MenuItemView : ContentView
    {
        /// <summary>
        /// Subscribers get this view as sender and empty args, so they tell entries apart through
        /// MenuItemIndex or MenuItemText.
        /// </summary>
        public event System.EventHandler<System.EventArgs> MenuItemClicked;

        #region Public Accessors
        public string MenuItemText { get; private set; }
        public int MenuItemIndex { get; private set; }
        public Color MenuItemBackgroundColor { get; private set; }
        /// <summary>
        /// The constructor always overwrites this default of 12.
        /// </summary>
        public double TitleFontSize { get; private set; } = 12;
        public Color TitleFontColor { get; private set; }

        #endregion


        public CustomLevel3MenuItemView(string menuItemText, int menuItemIndex, Color menuItemBackgroundColor, double titleFontSize, Color titleFontColor)
        {
            // This must run first because it creates menuItemLabel and menuItemFrame, which
            // SetUpColorScheme writes to.
            InitializeComponent();

            MenuItemText = menuItemText;
            MenuItemIndex = menuItemIndex;
            MenuItemBackgroundColor = menuItemBackgroundColor;
            TitleFontSize = titleFontSize;
            TitleFontColor = titleFontColor;

            // The setters are private and are set only above, so the look is applied once, at
            // construction.
            SetUpColorScheme();
        }

        private void SetUpColorScheme()
        {
            menuItemLabel.FontSize = TitleFontSize;
            menuItemLabel.TextColor = TitleFontColor;
            menuItemLabel.Text = MenuItemText;
            menuItemFrame.BackgroundColor = MenuItemBackgroundColor;
        }

        #region Event Handlers

        void OnMenuItemClicked(object sender, System.EventArgs e)
        {
            SendTabButtonClicked();
        }

        #endregion

        #region Private Methods

        void SendTabButtonClicked()
        {
            // Nothing is raised when no handler is subscribed.
            MenuItemClicked?.Invoke(this, System.EventArgs.Empty);
        }

        #endregion
    }
}
