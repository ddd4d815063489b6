/*
 * Builds the XAML and a single VisitBrowserViewModel on the page's first appearance, then reuses
 * them. Every appearance also registers a callback that reloads that view model, and
 * pull-to-refresh runs its refresh command.
 */
using PelvaLia.Controls;
using PelvaLia.ViewModels.Analysis.Visit;
using System;
using Syncfusion.SfPullToRefresh.XForms;
using Syncfusion.SfDataGrid.XForms;
using System.Threading.Tasks;
using Xamarin.Forms.Xaml;

namespace PelvaLia.Views.Analysis.Visit
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class VisitBrowserPage : CustomBaseVisitContentPage
    {
        bool hasInitialize = false;        
        VisitBrowserViewModel viewModel = null;

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // This guard runs InitializeComponent and creates the view model once, so later
            // appearances keep the data already loaded.
            if (!hasInitialize)
            {
                InitializeComponent();                
                BindingContext = viewModel = new VisitBrowserViewModel();                
                viewModel.InitializeAsync();
                hasInitialize = true;
            }

            SubscribeEbayUserAndEbaySiteChange(() =>
            {                
                viewModel.InitializeAsync();                
            });
        }

        private async void OnPullToRefreshRefreshing(object sender, EventArgs args)
        {
            pullToRefresh.IsRefreshing = true;
            viewModel.RefreshCommand.Execute(null);
            // The spinner is cleared after a fixed half second, not when the command finishes.
            await Task.Delay(500);
            pullToRefresh.IsRefreshing = false;
        }
    }
}
