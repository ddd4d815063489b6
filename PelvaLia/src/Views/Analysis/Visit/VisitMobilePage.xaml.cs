/*
 * Shows the mobile visit data: the first appearance loads the XAML, binds a new
 * VisitMobileViewModel and starts loading it, and every appearance registers a callback that
 * reloads it.
 */
using PelvaLia.Controls;
using PelvaLia.ViewModels.Analysis.Visit;
using System;
using System.Threading.Tasks;
using Syncfusion.SfPullToRefresh.XForms;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PelvaLia.Views.Analysis.Visit
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class VisitMobilePage : CustomBaseVisitContentPage
    {
        /// <summary>
        /// Set on the first OnAppearing so that the XAML load and the view model creation run only
        /// once.
        /// </summary>
        bool hasInitialize;
        VisitMobileViewModel viewModel;

        protected override void OnAppearing()
        {
            base.OnAppearing();

            if (!hasInitialize)
            {
                InitializeComponent();
                this.BindingContext = viewModel = new VisitMobileViewModel();
                viewModel.InitializeAsync();
                hasInitialize = true;
            }

            SubscribeEbayUserAndEbaySiteChange(() =>
            {
                viewModel.InitializeAsync();
            });
        }

        async void OnPullToRefreshRefreshing(object sender, EventArgs args)
        {
            this.pullToRefresh.IsRefreshing = true;
            viewModel.RefreshCommand.Execute(null);
            // The indicator is cleared after a fixed 500 ms, not when RefreshCommand finishes its
            // work.
            await Task.Delay(500);
            this.pullToRefresh.IsRefreshing = false;
        }
    }
}
