/*
 * A popup page that lists items related to one eBay buyer and item, loaded by a view model built
 * in the constructor and initialized whenever the page appears. Tapping an entry treats its data
 * as a URL and opens it in a web view popup stacked above this page. The page keeps that popup so
 * the back button closes it before this page.
 */
namespace PelvaLia.Views.EbayMsg
{
    using PelvaLia.ViewModels.EbayMsg;
    using PelvaLia.Views.Shared;
    using Rg.Plugins.Popup.Extensions;
    using Rg.Plugins.Popup.Pages;
    using Rg.Plugins.Popup.Services;
    using System;
    using System.Linq;
    using System.Threading.Tasks;
    using Syncfusion.ListView.XForms;
    using PelvaLia.Helpers;
    using Syncfusion.SfPullToRefresh.XForms;
    using Xamarin.Forms.Xaml;

    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class EbayMsgRelatedPage : PopupPage
    {
        private EbayMsgRelatedViewModel viewModel;
        /// <summary>
        /// Holds the last web view popup pushed from this page, so the back button can close it;
        /// cleared whenever a back press finds it set.
        /// </summary>
        private PopupPage popupPage;

        public EbayMsgRelatedPage(string ebayBuyerID, string ebayItemID)
        {
            InitializeComponent();

            this.BindingContext = this.viewModel = new EbayMsgRelatedViewModel(ebayBuyerID, ebayItemID);
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            // Not awaited, so the page shows before loading ends; it runs on each appearing, not
            // only the first.
            this.viewModel.InitializeAsync();
        }

        private async void OnListViewItemTapped(object sender, ItemTappedEventArgs e)
        {
            var url = e.ItemData as string;
            url = url.Replace("$_0", "$_8");
            popupPage = new WebViewShowInternetPage(url, "");
            await PopupNavigation.Instance.PushAsync(popupPage);
        }

        private async void OnClosePopupPageClicked(object sender, EventArgs e)
        {
            await PopupNavigation.Instance.PopAsync();
        }

        private async void PullToRefreshRefreshing(object sender, EventArgs e)
        {
            this.pullToRefresh.IsRefreshing = true;
            this.viewModel.RefreshCommand.Execute(null);
            // The command is not awaited, so the spinner stays for a fixed second however long the
            // refresh takes.
            await Task.Delay(1000);
            this.pullToRefresh.IsRefreshing = false;
        }

        protected override bool OnBackButtonPressed()
        {
            if (this.popupPage != null)
            {
                try
                {
                    // The tracked popup may already have been closed another way; the default back
                    // handling then runs, and the finally block still clears the field.
                    if (!PopupNavigation.Instance.PopupStack.Contains(popupPage))
                    {
                        return base.OnBackButtonPressed();
                    }

                    // Removal is not awaited; its errors are only logged. Returning true keeps
                    // this page open.
                    this.Navigation.RemovePopupPageAsync(popupPage).ContinueWith(
                        t => LoggerHelper.Current.Error(t.Exception.ToString()),
                        TaskContinuationOptions.OnlyOnFaulted);
                }
                catch (Exception ex)
                {
                    LoggerHelper.Current.Error(ex.ToString());
                    return base.OnBackButtonPressed();
                }
                finally
                {
                    this.popupPage = null;
                }

                return true;
            }

            return base.OnBackButtonPressed();
        }
    }
}
