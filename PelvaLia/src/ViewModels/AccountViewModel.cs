/*
 * Drives the account screen: it shows the stored user name and ID, compares the installed app
 * version with the latest one the version helper reports, and manages a yearly Pro subscription
 * through the in-app billing plugin. The constructor starts the version check and the Pro-state
 * load without awaiting them, so the visibility flags and expiration text change after
 * construction through property-change notifications. Purchase first reads the last purchase
 * record from the service, then connects to billing, buys the subscription and passes the result
 * to PurchaseSuccess. PurchaseSuccess builds a new record, adds a year to the expiration date, and
 * saves the record locally and to the server. AppPreferences.ProHasBeenPurchased is the persisted
 * flag that InitializeProfessionalDataAsync, Purchase and PurchaseSuccess read or rewrite.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using PelvaLia.Helpers;
using PelvaLia.Helpers.Version;
using PelvaLia.Models.System;
using PelvaLia.Services;
using PelvaLia.Services.System;
using Plugin.InAppBilling;
using Plugin.InAppBilling.Abstractions;
using Rg.Plugins.Popup.Services;
using Xamarin.Essentials;
using Xamarin.Forms;
using PelvaLia.Views.Shared;

namespace PelvaLia.ViewModels
{
    public class AccountViewModel : BaseViewModel
    {

        #region Properties

        /// <summary>
        /// Read once from the stored preferences when the view model is created, so later changes
        /// to the preferences are not picked up, and setting it raises no change notification.
        /// </summary>
        public string UserName { get; set; } = UserInfoPreferences.UserName;

        public string UserID { get; set; } = UserInfoPreferences.UserID;

        /// <summary>
        /// The installed version. ServerLastVersion starts with this same value and changes only
        /// when a newer version is reported.
        /// </summary>
        public string LocalCurrentVersion { get; set; } = VersionTracking.CurrentVersion;

        private string serverLastVersion = VersionTracking.CurrentVersion;
        public string ServerLastVersion
        {
            get => serverLastVersion;

            set
            {
                serverLastVersion = value;

                RaisePropertyChanged(() => ServerLastVersion);
            }
        }

        /// <summary>
        /// HasNewVersionIsVisible and CheckVersionIsVisible start as opposites, and
        /// InitializeMobileVersionDataAsync always sets them as opposites, so exactly one of the
        /// two version indicators is shown.
        /// </summary>
        private bool hasNewVersionIsVisible = false;
        public bool HasNewVersionIsVisible
        {
            get => hasNewVersionIsVisible;

            set
            {
                hasNewVersionIsVisible = value;

                RaisePropertyChanged(() => HasNewVersionIsVisible);
            }
        }

        private bool checkVersionIsVisible = true;
        public bool CheckVersionIsVisible
        {
            get => checkVersionIsVisible;

            set
            {
                checkVersionIsVisible = value;

                RaisePropertyChanged(() => CheckVersionIsVisible);
            }
        }


        /// <summary>
        /// UpgradeToProIsVisible and ProHasBeenPurchasedIsVisible are set together. On Android both
        /// are false; elsewhere exactly one of them is true after any load or purchase path runs.
        /// </summary>
        private bool upgradeToProIsVisible = false;
        public bool UpgradeToProIsVisible
        {
            get => upgradeToProIsVisible;

            set
            {
                upgradeToProIsVisible = value;

                RaisePropertyChanged(() => UpgradeToProIsVisible);
            }
        }

        private bool proHasBeenPurchasedIsVisible = false;
        public bool ProHasBeenPurchasedIsVisible
        {
            get => proHasBeenPurchasedIsVisible;

            set
            {
                proHasBeenPurchasedIsVisible = value;

                RaisePropertyChanged(() => ProHasBeenPurchasedIsVisible);
            }
        }

        /// <summary>
        /// Holds the localized "ExpirationTime" label, a full-width colon and the date formatted as
        /// yyyy/MM/dd. It stays empty until a purchase record is found or created.
        /// </summary>
        private string expirationDate = string.Empty;
        public string ExpirationDate
        {
            get => expirationDate;

            set
            {
                expirationDate = value;

                RaisePropertyChanged(() => ExpirationDate);
            }
        }

        #endregion


        public AccountViewModel()
        {
            // The two loads run concurrently and their tasks are discarded, so the constructor
            // returns before either load finishes.
            InitializeAsync();
        }

        /// <summary>
        /// Does not call the base version, so the base class's debug log line is not written for
        /// this view model.
        /// </summary>
        public override void InitializeAsync()
        {
            InitializeMobileVersionDataAsync();
            InitializeProfessionalDataAsync();
        }

        public async Task InitializeMobileVersionDataAsync()
        {
            try
            {
                // When the version is current, the check option is shown and the new-version
                // notice hidden; otherwise the reverse applies, and the newest version number is
                // fetched for display.
                bool isUsingLatestVersion = await CrossVersionHelper.Current.IsUsingLatestVersion();
                if (isUsingLatestVersion)
                {
                    CheckVersionIsVisible = true;
                    HasNewVersionIsVisible = false;
                }
                else
                {
                    CheckVersionIsVisible = false;
                    HasNewVersionIsVisible = true;
                    // The latest number is fetched only in this branch, so ServerLastVersion keeps
                    // the installed version while the app is up to date.
                    ServerLastVersion = await CrossVersionHelper.Current.GetLatestVersionNumber();
                }

            }
            catch (Exception ex)
            {
                // Any failure, including one from the second fetch after the flags were already
                // flipped, falls back to the up-to-date layout.
                CheckVersionIsVisible = true;
                HasNewVersionIsVisible = false;
                LoggerHelper.Current.Error(ex.ToString());
            }
        }

        Command checkVersionCommand;
        public Command CheckVersionCommand
        {
            // Created on first access and reused afterwards, so bindings always receive the same
            // Command instance.
            get => checkVersionCommand ?? (checkVersionCommand = new Command(async () => await CheckVersion()));
        }

        /// <summary>
        /// Unlike the load at construction, a manual check gives feedback: a toast when the app is
        /// current, or the update confirmation popup when it is not.
        /// </summary>
        private async Task CheckVersion()
        {
            try
            {
                bool isUsingLatestVersion = await CrossVersionHelper.Current.IsUsingLatestVersion();
                if (isUsingLatestVersion)
                {
                    ToastHelper.Current.SendToast(LocalResources["LatestVersion"]);
                }
                else
                {
                    // Searches the open popup stack so that repeated taps do not push a second
                    // confirmation popup while one is already shown.
                    var popupVersionUpdateConfirm = PopupNavigation.Instance.PopupStack.FirstOrDefault(page => page is VersionUpdateConfirmNewPage);
                    if (popupVersionUpdateConfirm == null)
                    {
                        await PopupNavigation.Instance.PushAsync(new VersionUpdateConfirmNewPage(), true);
                    }
                }
            }
            catch (Exception ex)
            {
                LoggerHelper.Current.Error(ex.ToString());
            }
        }

        public async Task InitializeProfessionalDataAsync()
        {
            // On Android the whole Pro section is hidden and no stored state is read.
            if (Xamarin.Forms.Device.RuntimePlatform == "Android")
            {
                UpgradeToProIsVisible = false;
                ProHasBeenPurchasedIsVisible = false;
                return;
            }

            // A true flag is checked against the last stored purchase record. If that record is
            // missing, the flag is reset to false, so in this method the flag alone never shows
            // Pro as purchased.
            if (AppPreferences.ProHasBeenPurchased)
            {
                MobileInAppPurchaseRecordEntity mobileInAppPurchaseRecordEntity = await InAppPurchaseService.GetTheLastMobileInAppPurchaseRecordAsync();
                if (mobileInAppPurchaseRecordEntity != null)
                {
                    UpgradeToProIsVisible = false;
                    ProHasBeenPurchasedIsVisible = true;
                    ExpirationDate = $"{LocalResources["ExpirationTime"]}：{mobileInAppPurchaseRecordEntity.ExpirationDate.ToString("yyyy/MM/dd")}";
                }
                else
                {
                    AppPreferences.ProHasBeenPurchased = false;

                    UpgradeToProIsVisible = true;
                    ProHasBeenPurchasedIsVisible = false;
                }
            }
            else
            {
                UpgradeToProIsVisible = true;
                ProHasBeenPurchasedIsVisible = false;
            }
        }

        /// <summary>
        /// Connects for subscriptions, lists the owned purchases and reports whether one matches
        /// the subscription product ID. A refused connection, a null list or any exception gives
        /// false. The finally block disconnects on every path, including the early return.
        /// </summary>
        public async Task<bool> WasItemPurchased()
        {
            IInAppBilling billing = CrossInAppBilling.Current;
            try
            {
                var connected = await billing.ConnectAsync(Plugin.InAppBilling.Abstractions.ItemType.Subscription);
                if (!connected)
                    return false;

                //check purchases
                var purchases = await billing.GetPurchasesAsync(ItemType.Subscription);

                //check for null just to be safe
                if (purchases?.Any(p => p.ProductId == "com.example.ecomkeeper1") == true)
                    return true;
                else
                    return false;

            }
            catch (InAppBillingPurchaseException exInAppBillingPurchase)
            {
                LoggerHelper.Current.Error(exInAppBillingPurchase.ToString());
            }
            catch (Exception ex)
            {
                LoggerHelper.Current.Error(ex.ToString());
            }
            finally
            {
                await billing.DisconnectAsync();
            }
            return false;
        }




        public async Task<bool> Purchase()
        {
            // This call passes the current user's key and returns a result wrapper, whose
            // IsSuccess and Data are both checked before the record is trusted.
            var lastPurchaseRecordResult = await InAppPurchaseService.GetTheLastMobileInAppPurchaseRecordAsync(new ParamModels.MobileInAppPurchaseRecordGetTheLastParam() { UserKey = UserInfoPreferences.UserKey });
            // A successful lookup that returns a record marks Pro as purchased again, refreshes
            // the display and writes the record to SQLite before the method decides whether to
            // buy.
            if (lastPurchaseRecordResult.IsSuccess && lastPurchaseRecordResult.Data != null)
            {
                AppPreferences.ProHasBeenPurchased = true;

                UpgradeToProIsVisible = false;
                ProHasBeenPurchasedIsVisible = true;
                ExpirationDate = $"{LocalResources["ExpirationTime"]}：{lastPurchaseRecordResult.Data.ExpirationDate.ToString("yyyy/MM/dd")}";

                await ServiceBase<MobileInAppPurchaseRecordEntity>.UpdateToSqliteAsync(lastPurchaseRecordResult.Data);

                // If more than 10 days remain, the user is told Pro is already purchased and false
                // is returned without contacting billing; a record expiring in 30 days gives a
                // TotalDays of about 30 and stops here. With 10 days or fewer, or an expiration
                // date already past, the purchase goes ahead and extends the existing expiration
                // date.
                TimeSpan timeSpantemp = lastPurchaseRecordResult.Data.ExpirationDate - DateTime.UtcNow;
                if (timeSpantemp.TotalDays > 10)
                {
                    ToastHelper.Current.SendToast(LocalResources["PurchasedTheProfessional"]);
                    await Task.Delay(200);
                    return false;
                }
            }
            else
            {
                // A failed lookup and a missing record both clear the flag, even when the failure
                // was only a service error.
                AppPreferences.ProHasBeenPurchased = false;

                UpgradeToProIsVisible = true;
                ProHasBeenPurchasedIsVisible = false;
            }

            // From here on, every exit, whether a return or an exception, passes through the
            // finally block that disconnects billing.
            IInAppBilling billing = CrossInAppBilling.Current;
            try
            {

                var connected = await billing.ConnectAsync(Plugin.InAppBilling.Abstractions.ItemType.Subscription);
                if (!connected)
                    return false;

                ToastHelper.Current.DebugSendToast("连接AppStore成功", true);

                //获取该内购项目的具体信息
                var productIds = new string[] { "com.example.ecomkeeper1" };
                // Product info is fetched before the purchase, and a null or empty result ends the
                // method with false. Only the first product returned is then bought.
                var items = await billing.GetProductInfoAsync(ItemType.Subscription, productIds);

                if (items == null)
                {
                    return false;
                }

                if (items.Count() == 0)
                {
                    return false;
                }

                ToastHelper.Current.DebugSendToast("获取内购项目成功", true);

                //取得产品
                var product = items.FirstOrDefault();


                //开始购买
                InAppBillingPurchase purchase = await billing.PurchaseAsync(product.ProductId, ItemType.Subscription, "apppayload");

                // A null purchase, or any state other than Purchased, returns false before
                // anything is recorded.
                if (purchase == null)
                {
                    return false;
                }
                else if (purchase.State != Plugin.InAppBilling.Abstractions.PurchaseState.Purchased)
                {
                    return false;
                }

                // PurchaseSuccess receives the record found earlier, or null, and this decides
                // whether the new year is added to the old expiration date or to the transaction
                // date. The call is not awaited, so true is returned while the record may still be
                // saving and uploading.
                PurchaseSuccess(product, purchase, lastPurchaseRecordResult.Data);
                return true;
            }
            catch (InAppBillingPurchaseException purchaseEx)
            {
                string message = string.Empty;
                // Only these four error kinds have a localized message. Any other error returns
                // false with no toast and no log entry.
                switch (purchaseEx.PurchaseError)
                {
                    case PurchaseError.AppStoreUnavailable:
                        message = LocalResources["AppStoreUnavailable"];
                        break;
                    case PurchaseError.BillingUnavailable:
                        message = LocalResources["BillingUnavailable"];
                        break;
                    case PurchaseError.PaymentInvalid:
                        message = LocalResources["PaymentInvalid"];
                        break;
                    case PurchaseError.PaymentNotAllowed:
                        message = LocalResources["PaymentNotAllowed"];
                        break;
                }

                if (string.IsNullOrWhiteSpace(message))
                {
                    return false;
                }
                ToastHelper.Current.SendToast(message);
                LoggerHelper.Current.Error(purchaseEx.ToString());
                return false;

            }
            catch (Exception ex)
            {
                LoggerHelper.Current.Error(ex.ToString());
                return false;
            }
            finally
            {
                await billing.DisconnectAsync();
            }
        }


        /// <summary>
        /// Marks Pro as purchased, then builds a new record with a fresh key and the product and
        /// transaction details, and sets VerifyPurchaseStatus to -1. The record is logged before
        /// its expiration date is assigned, so the logged JSON does not carry the final expiration.
        /// </summary>
        public async Task PurchaseSuccess(InAppBillingProduct product, InAppBillingPurchase purchase, MobileInAppPurchaseRecordEntity lastPurchaseRecord)
        {
            ToastHelper.Current.DebugSendToast("购买成功", true);

            AppPreferences.ProHasBeenPurchased = true;

            UpgradeToProIsVisible = false;
            ProHasBeenPurchasedIsVisible = true;

            MobileInAppPurchaseRecordEntity mobileInAppPurchaseRecordEntity = new MobileInAppPurchaseRecordEntity();
            mobileInAppPurchaseRecordEntity.MobileInAppPurchaseRecordKey = Guid.NewGuid();
            mobileInAppPurchaseRecordEntity.UserKey = UserInfoPreferences.UserKey;
            mobileInAppPurchaseRecordEntity.ProductID = product.ProductId;
            // The plugin reports the price in millionths of the currency unit; for example,
            // 12990000 micros gives 12.99.
            mobileInAppPurchaseRecordEntity.Price = (Decimal)product.MicrosPrice / 1000000;
            mobileInAppPurchaseRecordEntity.TransactionID = purchase.Id;
            mobileInAppPurchaseRecordEntity.PurchaseToken = purchase.PurchaseToken;
            mobileInAppPurchaseRecordEntity.PurchaseDate = purchase.TransactionDateUtc;
            mobileInAppPurchaseRecordEntity.CurrencyCode = product.CurrencyCode;
            mobileInAppPurchaseRecordEntity.VerifyPurchaseStatus = -1;
            LoggerHelper.Current.Info($"PurchaseSuccess,MobileInAppPurchaseRecordEntity:{Newtonsoft.Json.JsonConvert.SerializeObject(mobileInAppPurchaseRecordEntity)}");

            // A renewal counts from the previous expiration date, so any remaining time is kept. A
            // first purchase counts one year from the transaction date.
            if (lastPurchaseRecord != null)
            {
                mobileInAppPurchaseRecordEntity.ExpirationDate = lastPurchaseRecord.ExpirationDate.AddYears(1);
            }
            else
            {
                mobileInAppPurchaseRecordEntity.ExpirationDate = purchase.TransactionDateUtc.AddYears(1);
            }

            ExpirationDate = $"{LocalResources["ExpirationTime"]}：{mobileInAppPurchaseRecordEntity.ExpirationDate.ToString("yyyy/MM/dd")}";

            // The record is saved locally first and then uploaded. If the save throws, the upload
            // is not attempted.
            await InAppPurchaseService.SavePurchaseToSqliteAsync(mobileInAppPurchaseRecordEntity);
            await InAppPurchaseService.UploadPurchaseToServerAsync(mobileInAppPurchaseRecordEntity);
        }
    }
}
