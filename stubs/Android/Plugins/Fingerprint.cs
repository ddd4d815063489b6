// Stand-in for Plugin.Fingerprint (CrossFingerprint + Abstractions): answers from the phone's fingerprint state.
using System;
using System.Threading;
using System.Threading.Tasks;
using Android.App;
using Android.Stubs;
using Plugin.Fingerprint.Abstractions;

namespace Plugin.Fingerprint.Abstractions
{
    public enum FingerprintAvailability { Available, NoImplementation, NoApi, NoPermission, NoSensor, NoFingerprint, NoFallback, Unknown, Denied }
    public enum FingerprintAuthenticationResultStatus { Unknown, Succeeded, FallbackRequested, Failed, Canceled, TooManyAttempts, UnknownError, NotAvailable, Denied }

    public partial class AuthenticationRequestConfiguration
    {
        public AuthenticationRequestConfiguration(string title, string reason) { Title = title; Reason = reason; }
        public string Title { get; }
        public string Reason { get; }
        public string CancelTitle { get; set; }
        public string FallbackTitle { get; set; }
        public bool AllowAlternativeAuthentication { get; set; }
    }

    public partial class FingerprintAuthenticationResult
    {
        public bool Authenticated => Status == FingerprintAuthenticationResultStatus.Succeeded;
        public FingerprintAuthenticationResultStatus Status { get; set; }
        public string ErrorMessage { get; set; }
    }

    public partial interface IFingerprint
    {
        Task<bool> IsAvailableAsync(bool allowAlternativeAuthentication = false);
        Task<FingerprintAvailability> GetAvailabilityAsync(bool allowAlternativeAuthentication = false);
        Task<FingerprintAuthenticationResult> AuthenticateAsync(AuthenticationRequestConfiguration authRequestConfig, CancellationToken cancellationToken = default);
    }
}

namespace Plugin.Fingerprint
{
    public static partial class CrossFingerprint
    {
        static Func<Activity> resolver;
        public static IFingerprint Current { get; set; } = new PhoneFingerprint();
        public static void SetCurrentActivityResolver(Func<Activity> resolver) => CrossFingerprint.resolver = resolver;
        internal static Activity CurrentActivity => resolver?.Invoke();
    }

    sealed class PhoneFingerprint : IFingerprint
    {
        // Completed at once: the app waits on these with .Result on the main thread.
        public Task<bool> IsAvailableAsync(bool allowAlternativeAuthentication = false)
            => Task.FromResult(Phone.Current.FingerprintAvailability == FingerprintAvailability.Available);

        /// <summary>
        /// The allowAlternativeAuthentication flag is ignored in both availability checks, whereas
        /// in the plugin it lets a device PIN, pattern or password count as available.
        /// </summary>
        public Task<FingerprintAvailability> GetAvailabilityAsync(bool allowAlternativeAuthentication = false)
            => Task.FromResult(Phone.Current.FingerprintAvailability);

        public Task<FingerprintAuthenticationResult> AuthenticateAsync(AuthenticationRequestConfiguration config, CancellationToken cancellationToken = default)
        {
            var phone = Phone.Current;
            if (CrossFingerprint.CurrentActivity == null) throw new InvalidOperationException("No current activity: set CrossFingerprint.SetCurrentActivityResolver.");
            lock (phone.FingerprintRequests) phone.FingerprintRequests.Add(config);
            // No scan dialog is shown and the token is read only once, so cancelling later never
            // changes the answer, whereas the plugin shows a dialog and ends it with Canceled when
            // the token fires.
            var result = new FingerprintAuthenticationResult
            {
                Status = phone.FingerprintAvailability != FingerprintAvailability.Available ? FingerprintAuthenticationResultStatus.NotAvailable
                    : cancellationToken.IsCancellationRequested ? FingerprintAuthenticationResultStatus.Canceled : phone.NextFingerprintScan,
            };
            phone.Report("fingerprint", $"{config.Title}: {result.Status}");
            // The scan dialog answers later, through the main thread.
            var tcs = new TaskCompletionSource<FingerprintAuthenticationResult>();
            phone.Main.Post(() => tcs.TrySetResult(result));
            return tcs.Task;
        }
    }
}
