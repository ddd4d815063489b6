using PelvaLia.Controls;
using PelvaLia.ViewModels.Analysis.Visit;
using System;
using System.Threading.Tasks;
using Xamarin.Forms.Xaml;

namespace PelvaLia.Views.Analysis.Visit
{
    /// <summary>
    /// The device page for visitly.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class VisitDevicePage : CustomBaseVisitContentPage
    {
        /// <summary>
        /// The has initialize.
        /// </summary>
        private bool hasInitialize;

        /// <summary>
        /// The view model.
        /// </summary>
        private VisitDeviceViewModel viewModel;

        /// <summary>
        /// Called when the page appears.
        /// </summary>
        protected override void OnAppearing()
        {
            base.OnAppearing();
            if (!hasInitialize)
            {
                InitializeComponent();
                BindingContext = viewModel = new VisitDeviceViewModel();
                viewModel.InitializeAsync();
                hasInitialize = true;
            }

            SubscribeEbayUserAndEbaySiteChange(() =>
            {
                viewModel.InitializeAsync();
            });
        }

        /// <summary>
        /// Raised when the pull to refresh refreshing.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="args">The args.</param>
        private async void OnPullToRefreshRefreshing(object sender, EventArgs args)
        {
            pullToRefresh.IsRefreshing = true;
            viewModel.RefreshCommand.Execute(null);
            await Task.Delay(500);
            pullToRefresh.IsRefreshing = false;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="VisitDevicePage"/> class.
        /// </summary>
        public VisitDevicePage()
        {
        }
    }
}
