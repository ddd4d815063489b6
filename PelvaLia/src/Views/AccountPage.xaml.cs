/*
 * Code-behind for the account screen: it creates an AccountViewModel as the binding context and
 * handles taps for purchasing, syncing user info, logging out, and opening the comments, settings
 * and terms-of-service pages. Purchase and sync show a LoadingPage popup while their awaited work
 * runs and remove it afterwards. Logout swaps the application's root page for a LoginPage.
 */
using PelvaLia.Helpers;
using PelvaLia.Services;
using PelvaLia.ViewModels;
using PelvaLia.Controls;
using PelvaLia.Views.Account;
using Rg.Plugins.Popup.Services;
using System;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Rg.Plugins.Popup.Extensions;
using System.Threading.Tasks;

namespace PelvaLia.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AccountPage : CustomBaseContentPage
    {
        private bool hasInitialize;
        private AccountViewModel viewModel;

        public AccountPage()
        {
            InitializeComponent();
            // The view model is also kept in a field so handlers can call Purchase and read
            // LocalResources for toast text.
            BindingContext = viewModel = new AccountViewModel();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // The flag is set on the first appearance only; later appearances skip this block.
            if (!hasInitialize)
            {
                hasInitialize = true;
            }
        }

        private async void OnUpgradeToProTapped(object sender, EventArgs e)
        {
            var page = new LoadingPage();
            await Navigation.PushPopupAsync(page);
            await viewModel.Purchase();
            await Navigation.RemovePopupPageAsync(page);
        }
        
        private async void OnDatasyncTapped(object sender, EventArgs e)
        {
            var page = new LoadingPage();
            await Navigation.PushPopupAsync(page);
            var syncInfoResult = await IdentityService.UpdateUserDetailInfo();
            // Keeps the loading popup up for another 500 ms after the sync returns, before the
            // toast is sent.
            await Task.Delay(500);

            if (syncInfoResult)
            {
                ToastHelper.Current.SendToast(viewModel.LocalResources["SyncUserInfoSuccessful"]);
            }
            else
            {
                ToastHelper.Current.SendToast(viewModel.LocalResources["SyncUserInfoFailed"]);
            }
            await Navigation.RemovePopupPageAsync(page);
        }

        private void OnAboutTapped(object sender, EventArgs e)
        {
        }

        private void OnLogoutClicked(object sender, EventArgs e)
        {
            IdentityService.Logout();
            // Replacing MainPage drops the current navigation stack, so there is no back
            // navigation to this page.
            Application.Current.MainPage = new LoginPage();
        }

        private async void OnCommentTapped(object sender, EventArgs e)
        {
            await NavigationHelper.PushAsync(Navigation, new CommentListPage(), false);
        }

        private void OnSettingTapped(object sender, EventArgs e)
        {
            Navigation.PushAsync(new SettingPage());
        }

        private async void OnOpenTermsOfServicePageTapped(object sender, EventArgs e)
        {
            // A TermsOfServicePage is pushed only when none is already on the popup stack, so
            // repeated taps never open a second one.
            var openedPage = PopupNavigation.Instance.PopupStack.FirstOrDefault(page => page is TermsOfServicePage);
            if (openedPage == null)
            {
                await PopupNavigation.Instance.PushAsync(new TermsOfServicePage());
            }
        }
    }
}
