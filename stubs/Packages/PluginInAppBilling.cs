// Stand-in for Plugin.InAppBilling: the phone's store connects and lists the requested products, but no purchase exists and billing is unavailable, so buying fails.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Plugin.InAppBilling.Abstractions;

namespace Plugin.InAppBilling.Abstractions
{
    /// <summary>
    /// Declares the billing types the app uses and one shared store, CrossInAppBilling.Current,
    /// whose queries and purchases each first require ConnectAsync, with DisconnectAsync undoing
    /// it.
    /// </summary>
    public enum ItemType { InAppPurchase, Subscription }

    public enum PurchaseState { Purchased, Canceled, Refunded, Pending, Unknown }

    public enum PurchaseError { BillingUnavailable, DeveloperError, ItemUnavailable, GeneralError, UserCancelled, AppStoreUnavailable, PaymentNotAllowed, PaymentInvalid }

    public class InAppBillingProduct
    {
        public string ProductId { get; set; }
        public long MicrosPrice { get; set; }
        public string CurrencyCode { get; set; }
    }

    public class InAppBillingPurchase
    {
        public string Id { get; set; }
        public string ProductId { get; set; }
        public string PurchaseToken { get; set; }
        public DateTime TransactionDateUtc { get; set; }
        public PurchaseState State { get; set; }
    }

    public class InAppBillingPurchaseException : Exception
    {
        public InAppBillingPurchaseException(PurchaseError error, string message) : base(message) => PurchaseError = error;
        public PurchaseError PurchaseError { get; }
    }

    public interface IInAppBilling
    {
        Task<bool> ConnectAsync(ItemType itemType = ItemType.InAppPurchase);
        Task DisconnectAsync();
        Task<IEnumerable<InAppBillingProduct>> GetProductInfoAsync(ItemType itemType, params string[] productIds);
        Task<IEnumerable<InAppBillingPurchase>> GetPurchasesAsync(ItemType itemType);
        Task<InAppBillingPurchase> PurchaseAsync(string productId, ItemType itemType, string payload);
    }
}

namespace Plugin.InAppBilling
{
    public static class CrossInAppBilling
    {
        public static IInAppBilling Current { get; } = new UnpaidStore();

        // This phone's user has no way to pay: nothing was ever bought and every purchase is refused.
        class UnpaidStore : IInAppBilling
        {
            bool connected;

            public Task<bool> ConnectAsync(ItemType itemType = ItemType.InAppPurchase) => Task.FromResult(connected = true);

            public Task DisconnectAsync() { connected = false; return Task.CompletedTask; }

            public Task<IEnumerable<InAppBillingProduct>> GetProductInfoAsync(ItemType itemType, params string[] productIds)
            {
                Check();
                // Products carry only their id here: MicrosPrice stays 0 and CurrencyCode null,
                // whereas the real plugin fills both from the store listing.
                return Task.FromResult<IEnumerable<InAppBillingProduct>>(productIds.Select(id => new InAppBillingProduct { ProductId = id }).ToList());
            }

            public Task<IEnumerable<InAppBillingPurchase>> GetPurchasesAsync(ItemType itemType)
            {
                Check();
                return Task.FromResult(Enumerable.Empty<InAppBillingPurchase>());
            }

            public Task<InAppBillingPurchase> PurchaseAsync(string productId, ItemType itemType, string payload)
            {
                Check();
                throw new InAppBillingPurchaseException(PurchaseError.BillingUnavailable, "Billing is not available for this user on this phone.");
            }

            void Check()
            {
                if (!connected) throw new InAppBillingPurchaseException(PurchaseError.GeneralError, "You are not connected to the store.");
            }
        }
    }
}
