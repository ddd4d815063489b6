/*
 * Shows per-user listing data in a data grid that loads further rows on demand, with a currency
 * toolbar item, pull-to-refresh and filter popups. The constructor builds the view model, starts
 * its load, and sets up the grid's load-more row and command. Each appearance reloads only if the
 * stored currency differs from the toolbar text. It then re-registers the user/site-change and
 * currency-change handlers, and each of them reloads the view model. Loading more remembers the
 * current row count, fetches more rows through the view model, and then scrolls the grid to that
 * index.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using FormsToolkit;
using Rg.Plugins.Popup.Services;
using System.Linq;
using PelvaLia.Controls;
using System.Threading.Tasks;
using PelvaLia.ViewModels.Analysis.Listing.User;
using PelvaLia.Views.GlobalFilter;
using PelvaLia.Helpers;

namespace PelvaLia.Views.Analysis.Listing.User
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ListingUserLoadMoreNewPage : CustomBaseListingContentPage
    {
        ListingUserLoadMoreNewViewModel viewModel;
        bool hasInitialize;
        ListingType listingType;
        string listingChartTitle;

        public ListingUserLoadMoreNewPage(ListingType listingType, string pageTitle, string listingChartTitle)
        {
            InitializeComponent();
            this.listingType = listingType;
            Title = pageTitle;
            this.listingChartTitle = listingChartTitle;
            BindingContext = viewModel = new ListingUserLoadMoreNewViewModel(listingType, listingChartTitle);
            // The returned work is not awaited, so the constructor goes on to set up the grid
            // while data is still loading.
            viewModel.InitializeAsync();

            dataGridTableCount.LoadMoreView.Opacity = 50;
            //load more text
            dataGridTableCount.LoadMoreText = I18NPortable.I18N.Current["ClickLoadMore"];
            dataGridTableCount.LoadMoreView.HeightRequest = 45;
            // handle the LoadMoreCommand
            dataGridTableCount.LoadMoreCommand = new Command(ExecuteLoadMoreCommand);
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // The null check skips the reload when the toolbar text has not been set yet.
            // Otherwise a mismatch reloads: for example, text "USD" with preference "EUR" triggers
            // InitializeAsync, and the next line then shows "EUR".
            if (toolbarItemCurrency.Text != null && toolbarItemCurrency.Text != AppPreferences.CurrentSelectedCurrency)
            {
                viewModel.InitializeAsync();
            }
            toolbarItemCurrency.Text = AppPreferences.CurrentSelectedCurrency;

            // Both subscriptions are registered again on every appearance, and each handler
            // reloads the view model.
            SubscribeEbayUserAndEbaySiteChange(() =>
            {
                viewModel.InitializeAsync();
            });
            SubscribeCurrencyChange();
        }

        public void SubscribeCurrencyChange()
        {
            // Unsubscribing first keeps repeated appearances from registering this handler more
            // than once.
            MessagingService.Current.Unsubscribe<string>("CurrencyChange");
            MessagingService.Current.Subscribe<string>("CurrencyChange", (m, currencyCode) =>
            {
                // The toolbar label is updated before the reload, so the next OnAppearing sees
                // matching text and does not reload again.
                toolbarItemCurrency.Text = currencyCode;

                viewModel.InitializeAsync();
            });
        }

        async void ExecuteLoadMoreCommand()
        {
            try
            {
                dataGridTableCount.IsBusy = true;
                // The count before loading is the index of the first new row when rows are
                // appended. With 20 rows loaded, the grid scrolls to index 20 after the fetch.
                int rowIndex = viewModel.ListingTableCountCollection.Count;
                // The busy indicator stays visible through this one-second pause before the fetch
                // starts.
                await Task.Delay(new TimeSpan(0, 0, 1));

                await viewModel.LoadMoreTableCountDataAsync();
                dataGridTableCount.IsBusy = false;
                await dataGridTableCount.ScrollToRowIndex(rowIndex, true, ScrollToPosition.Start);
            }
            catch (Exception ex)
            {
                // Busy is cleared on failure too, so the indicator does not stay on. The error is
                // only logged.
                dataGridTableCount.IsBusy = false;
                LoggerHelper.Current.Error(ex.ToString());
            }
        }

        public async void OnCurrencySettingClicked(object sender, EventArgs e)
        {
            // The popup is pushed only if no CurrencyFilterPage is already on the popup stack, so
            // repeated taps do not stack copies.
            var existingPage = PopupNavigation.Instance.PopupStack.FirstOrDefault(page => page is CurrencyFilterPage);
            if (existingPage == null)
            {
                await PopupNavigation.Instance.PushAsync(new CurrencyFilterPage(), false);
            }
        }

        async void OnPullToRefreshRefreshing(object sender, EventArgs args)
        {
            pullToRefresh.IsRefreshing = true;
            // Execute is not awaited here, so the refresh indicator is cleared after a fixed 500
            // ms whether or not the refresh has finished.
            viewModel.RefreshCommand.Execute(null);
            await Task.Delay(500);
            pullToRefresh.IsRefreshing = false;
        }

        static DataTemplate CreateUserPercentageTemplate()
        {
            return new DataTemplate(() =>
            {
                var layout = new StackLayout
                {
                    Orientation = StackOrientation.Horizontal,
                    Spacing = 0
                };

                var userNameLabel = new Label
                {
                    FontSize = 8,
                    TextColor = Color.Black,
                    HorizontalOptions = LayoutOptions.CenterAndExpand
                };
                userNameLabel.SetBinding(Label.TextProperty, "EbayUserName");
                layout.Children.Add(userNameLabel);

                var percentageLabel = new Label
                {
                    FontSize = 8,
                    TextColor = Color.Black,
                    HorizontalOptions = LayoutOptions.CenterAndExpand
                };
                percentageLabel.SetBinding(Label.TextProperty, "Percentage");
                layout.Children.Add(percentageLabel);

                return layout;
            });
        }
    }
}
