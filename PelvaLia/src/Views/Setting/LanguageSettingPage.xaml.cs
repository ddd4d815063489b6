/*
 * Shows a language picker as a popup page. Tapping an entry closes this popup and shows a loading
 * popup. It then applies the chosen culture name through the view model, saves it as the user's
 * language, and rebuilds the app's root page before removing the loading popup. The close button
 * dismisses the topmost popup.
 */
using PelvaLia.Controls;
using PelvaLia.Helpers;
using PelvaLia.Models.User;
using PelvaLia.ViewModels;
using Rg.Plugins.Popup.Extensions;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PelvaLia.Views.Setting
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LanguageSettingPage
    {
        public LanguageSettingViewModel viewModel { get; set; }

        public LanguageSettingPage()
        {
            InitializeComponent();

            // The view model is kept in a property so the tap handler can call LoadLocale on this
            // same instance.
            BindingContext = viewModel = new LanguageSettingViewModel();
        }

        async void OnListViewItemTapped(object sender, Syncfusion.ListView.XForms.ItemTappedEventArgs e)
        {
            await Navigation.RemovePopupPageAsync(this);

            var loadingPage = new LoadingPage();
            await Navigation.PushPopupAsync(loadingPage);

            if (!(e.ItemData is CultureInfoEntity selectLanguage))
            {
                return;
            }

            viewModel.LoadLocale(selectLanguage.Name);
            AppPreferences.UserLanguage = selectLanguage.Name;
            // Replaces the root with a fresh navigation stack only after the locale and preference
            // are set.
            Application.Current.MainPage = new CustomNavigationPage(new MainPage());
            await Navigation.RemovePopupPageAsync(loadingPage);
        }

        async void OnCloseLanguageSettingClicked(object sender, EventArgs e)
        {
            // Pops the topmost popup on the shared popup stack rather than naming this page.
            await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopAsync();
        }
    }
}
