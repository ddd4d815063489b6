/*
 * Binds a delivery aging view model for a given day count, loads it once on first appearance,
 * reloads it when the eBay user or site changes, and runs its refresh on pull-to-refresh.
 */
using System.Threading.Tasks;

using PelvaLia.Controls;
using PelvaLia.ViewModels.Analysis.Delivery.Aging;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PelvaLia.Views.Analysis.Delivery.Aging {
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class DeliveryAgingPage : CustomBaseDeliveryContentPage {
		/// <summary>
		/// Makes later appearances skip the initial load.
		/// </summary>
		bool hasInitialize;
		DeliveryAgingViewModel viewModel;

		public DeliveryAgingPage(int theLastFewDays) {
			InitializeComponent();

			this.BindingContext = viewModel = new DeliveryAgingViewModel(theLastFewDays);
		}

		protected override void OnAppearing() {
			base.OnAppearing();

			if(!this.hasInitialize) {
				viewModel.InitializeAsync();
				hasInitialize = true;
			}

			SubscribeEbayUserAndEbaySiteChange(() => {
				viewModel.InitializeAsync();
			});
		}

		private async void OnPullToRefreshRefreshing(object sender, System.EventArgs args) {
			pullToRefresh.IsRefreshing = true;

			viewModel.RefreshCommand.Execute(null);
			// The indicator is cleared after this fixed delay, not when the refresh finishes.
			await Task.Delay(500);

			pullToRefresh.IsRefreshing = false;
		}
	}
}
