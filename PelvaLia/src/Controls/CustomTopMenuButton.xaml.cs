using System;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PelvaLia.Controls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CustomTopMenuButton : Grid
    {
        /// <summary>
        /// Defines the tab button click handler, which will be fired off when the tab button is clicked.
        /// </summary>
        public event EventHandler<EventArgs> TabButtonClicked;

        /// <summary>
        /// Gets the title.
        /// </summary>
        /// <value>The title.</value>
        public string TabButtonText { get; private set; }

        /// <summary>
        /// Gets the tab index.
        /// </summary>
        /// <value>The tab index.</value>
        public int TabButtonIndex { get; private set; }

        /// <summary>
        /// Gets the primary color.
        /// </summary>
        /// <value>The primary color.</value>
        public Color PrimaryColor { get; private set; }

        /// <summary>
        /// Gets the secondary color.
        /// </summary>
        /// <value>
        /// The secondary color.
        /// </value>
        public Color SecondaryColor { get; private set; }

        /// <summary>
        /// Gets the title font color.
        /// </summary>
        /// <value>
        /// The title font color.
        /// </value>
        public Color TitleFontColor { get; private set; }

        /// <summary>
        /// Gets the size of the title font.
        /// </summary>
        /// <value>
        /// The size of the title font.
        /// </value>
        public double TitleFontSize { get; private set; } = 12;

        /// <summary>
        /// Initializes a new instance of the <see cref="CustomTopMenuButton"/> class.
        /// </summary>
        /// <param name="tabButtonText">Tab button text.</param>
        /// <param name="tabIndex">Tab index.</param>
        /// <param name="primaryColor">Primary color.</param>
        /// <param name="secondaryColor">Secondary color.</param>
        /// <param name="titleFontSize">Title font size.</param>
        /// <param name="titleFontColor">Title font color.</param>
        /// <param name="isSelectedByDefault">If set to <c>true</c> is selected by default.</param>
        public CustomTopMenuButton(
            string tabButtonText,
            int tabIndex,
            Color primaryColor,
            Color secondaryColor,
            double titleFontSize,
            Color titleFontColor,
            bool isSelectedByDefault)
        {
            InitializeComponent();

            TabButtonText = tabButtonText;
            TabIndex = tabIndex;
            TabButtonIndex = tabIndex;
            PrimaryColor = primaryColor;
            SecondaryColor = secondaryColor;
            TitleFontSize = titleFontSize;
            TitleFontColor = titleFontColor;

            TabButtonView.Text = TabButtonText;

            SetUpColorScheme();

            if (isSelectedByDefault)
            {
                TabButtonView.SendClicked();
            }
        }

        /// <summary>
        /// Sets up color scheme of tab buttons.
        /// </summary>
        private void SetUpColorScheme()
        {
            TabButtonView.FontSize = TitleFontSize;
            TabButtonView.BackgroundColor = PrimaryColor;
            HorizontalIndicator.Color = SecondaryColor;
            TabButtonView.TextColor = TitleFontColor;
        }

        /// <summary>
        /// Tabs the button on clicked.
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="e">Arguments.</param>
        private void TabButton_OnClicked(object sender, EventArgs e)
        {
            SetSelectedTabState();
            SendTabButtonClicked();
        }

        /// <summary>
        /// Sets the selected tab state.
        /// </summary>
        private void SetSelectedTabState()
        {
            TabButtonView.BackgroundColor = Color.White;
            HorizontalIndicator.IsVisible = true;
            TabButtonView.TextColor = Color.Black;
        }

        /// <summary>
        /// Sets the unselected tab state.
        /// </summary>
        private void SetUnselectedTabState()
        {
            HorizontalIndicator.IsVisible = false;
            TabButtonView.TextColor = Color.Black;
            TabButtonView.FontAttributes = FontAttributes.None;
            TabButtonView.BackgroundColor = PrimaryColor;
        }

        /// <summary>
        /// Sends the tab button clicked.
        /// </summary>
        private void SendTabButtonClicked()
        {
            TabButtonClicked?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Updates the tab button state.
        /// </summary>
        /// <param name="selectedTabIndex">Selected tab index.</param>
        public void UpdateTabButtonState(int selectedTabIndex)
        {
            if (selectedTabIndex != TabIndex)
            {
                SetUnselectedTabState();
                return;
            }

            SetSelectedTabState();
        }

        /// <summary>
        /// Updates the tab button colors.
        /// </summary>
        /// <param name="primaryColor">Primary color.</param>
        /// <param name="secondaryColor">Secondary color.</param>
        public void UpdateTabButtonColors(Color primaryColor, Color secondaryColor)
        {
            PrimaryColor = primaryColor;
            SecondaryColor = secondaryColor;

            SetUpColorScheme();
        }
    }
}
