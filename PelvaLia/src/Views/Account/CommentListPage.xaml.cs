/*
 * Code-behind for a list of the user's comments: on first appearance it builds the XAML and binds
 * a new CommentListViewModel, and on every appearance it reinitializes that view model. List taps
 * open a message detail page, pull-to-refresh runs the view model's refresh command, swipes update
 * its ItemIndex, and the add button opens CommentAddPage.
 */
namespace PelvaLia.Views.Account
{
    #region

    using System;
    using System.Threading;
    using System.Threading.Tasks;
    using PelvaLia.Controls;
    using PelvaLia.Helpers;
    using PelvaLia.ViewModels.Account;
    using Syncfusion.ListView.XForms;
    using Xamarin.Forms.Xaml;

    #endregion

    /// <summary>
    /// My Comments Page
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CommentListPage : CustomBaseContentPage
    {
        #region properties
        private CommentListViewModel viewModel;
        /// <summary>
        /// Ensures InitializeComponent and view model creation happen only once, though OnAppearing
        /// runs each time the page is shown.
        /// </summary>
        private bool hasInitialize;
        #endregion

        #region Methods

        /// <summary>
        /// Override OnAppearing method
        /// </summary>
        protected override void OnAppearing()
        {
            base.OnAppearing();
            if (!this.hasInitialize)
            {
                this.InitializeComponent();
                this.BindingContext = this.viewModel = new CommentListViewModel();                
                LoggerHelper.Current.Debug("1 OnAppearing------" + Thread.CurrentThread.ManagedThreadId.ToString("00"));
                this.hasInitialize = true;
            }

            // Runs on every appearance, including a return from a pushed page.
            this.viewModel.Initialize();
        }

        private async Task Exec()
        {
            await Task.Delay(120000);
            LoggerHelper.Current.Debug("2 Exec------" + Thread.CurrentThread.ManagedThreadId.ToString("00"));
        }

        private async void OnListViewItemTapped(object sender, ItemTappedEventArgs e)
        {
            // The `as` cast passes null to the detail page if the tapped item is not a
            // MobileBaseMessageEntity.
            var page = new Messages.MessageDetailPage(e.ItemData as Models.MobileBaseMessageEntity);
            await NavigationHelper.PushAsync(this.Navigation, page, false);
        }

        // Refreshing is called whenever the user tries to refresh the APP.
        private async void PullToRefreshRefreshing(object sender, EventArgs e)
        {
            this.pullToRefresh.IsRefreshing = true;
            // Execute is not awaited, so the spinner is cleared after a fixed one-second delay
            // rather than when refreshing finishes.
            this.viewModel.RefreshCommand.Execute(null);

            // wait for a second
            await Task.Delay(1000);

            // setting the refreshing property as false after above operation 
            this.pullToRefresh.IsRefreshing = false;
        }

        private void ListViewSwipeEnded(object sender, SwipeEndedEventArgs e)
        {
            this.viewModel.ItemIndex = e.ItemIndex;
        }

        private void ListViewSwipeStarted(object sender, SwipeStartedEventArgs e)
        {
            // Reset to -1 while a swipe is in progress; ListViewSwipeEnded then stores the swiped
            // row's index.
            this.viewModel.ItemIndex = -1;
        }

        // Jump to comment page
        private async void OnJumpToCommentAddPageClicked(object sender, EventArgs e)
        {
            // With three or more comments, a localized toast is shown and no page is pushed.
            if (this.viewModel.CommentCollection.Count >= 3)
            {
                ToastHelper.Current.SendToast(I18NPortable.I18N.Current[MobileMessageCodeType.PA_2000003.ToString().ToLower()]);
                return;
            }

            await this.Navigation.PushAsync(new CommentAddPage(), false);
        }
        #endregion
    }
}
