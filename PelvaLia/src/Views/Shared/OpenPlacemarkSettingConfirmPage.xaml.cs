/*
 * Popup that lets the user dismiss it or open the placemark source setting through a
 * platform-registered helper; both buttons then remove the top page from the popup stack.
 */
using PelvaLia.Interfaces;
using Rg.Plugins.Popup.Services;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PelvaLia.Views.Shared
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class OpenPlacemarkSettingConfirmPage
    {
        public OpenPlacemarkSettingConfirmPage()
        {
            InitializeComponent();
        }

        async void OnCloseClicked(object sender, EventArgs e)
        {
            await PopupNavigation.Instance.PopAsync(true);
        }

        async void OnOpenSettingPageClicked(object sender, EventArgs e)
        {
            // The helper is resolved on each click, and the setting is opened before the popup is
            // dismissed.
            DependencyService.Get<IOpenSettingHelper>().OpenPlacemarkSourceSetting();
            await PopupNavigation.Instance.PopAsync(true);
        }
    }
}
