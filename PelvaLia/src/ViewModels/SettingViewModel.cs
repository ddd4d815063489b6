/*
 * Backs the settings screen. It holds the fingerprint-login switch seeded from AppPreferences,
 * decides in the constructor whether the fingerprint option is shown, and opens the language
 * settings popup. ShowLanguageSettingPageCommand is created once and pushes LanguageSettingPage
 * only when that page is not already on the popup stack.
 */
using PelvaLia.Helpers;
using System;
using System.Linq;
using Rg.Plugins.Popup.Services;
using System.Threading.Tasks;
using PelvaLia.Views.Setting;
using Xamarin.Forms;
using Plugin.Fingerprint;

namespace PelvaLia.ViewModels
{
    /// <summary>
    /// SettingViewModel
    /// </summary>
    public class SettingViewModel : BaseViewModel
    {
        /// <summary>
        /// The property setter only updates this field and notifies the view; nothing in this class
        /// writes the value back to AppPreferences.
        /// </summary>
        private bool isOpenFingerprintLogin = AppPreferences.IsOpenFingerprintLogin;

        private bool isShowOpenFingerprintLoginStackLayout;
        Command showLanguageSettingPageCommand;
        public bool IsOpenFingerprintLogin
        {
            get { return isOpenFingerprintLogin; }
            set
            {
                isOpenFingerprintLogin = value;
                RaisePropertyChanged(() => IsOpenFingerprintLogin);
            }
        }
        public bool IsShowOpenFingerprintLoginStackLayout
        {
            get { return isShowOpenFingerprintLoginStackLayout; }
            set
            {
                isShowOpenFingerprintLoginStackLayout = value;
                RaisePropertyChanged(() => IsShowOpenFingerprintLoginStackLayout);
            }
        }
        public Page CurrentPage { get; set; }

        public SettingViewModel()
        {
            var isFingerprintAvailable = CrossFingerprint.Current.IsAvailableAsync(false).Result;
            var availability = CrossFingerprint.Current.GetAvailabilityAsync(false).Result;
            // The fingerprint section is shown when the device reports Available, NoFingerprint or
            // NoPermission. Any other availability leaves it hidden, because the flag defaults to
            // false.
            switch (availability)
            {
                case Plugin.Fingerprint.Abstractions.FingerprintAvailability.Available:
                case Plugin.Fingerprint.Abstractions.FingerprintAvailability.NoFingerprint:
                case Plugin.Fingerprint.Abstractions.FingerprintAvailability.NoPermission:
                    IsShowOpenFingerprintLoginStackLayout = true;
                    break;
            }

        }

        private async Task ShowLanguageSettingPage()
        {
            // Checks the popup stack first, so a second tap while the language popup is open does
            // nothing.
            var popup = PopupNavigation.Instance.PopupStack.FirstOrDefault(page => page is LanguageSettingPage);
            if (popup == null)
            {
                await PopupNavigation.Instance.PushAsync(new LanguageSettingPage());
            }
        }
        public Command ShowLanguageSettingPageCommand
        {
            // Created on first read and reused afterwards, so every binding gets the same command
            // instance.
            get { return showLanguageSettingPageCommand ?? (showLanguageSettingPageCommand = new Command(async () => { await ShowLanguageSettingPage(); })); }
        }
    }
}
