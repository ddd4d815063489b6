// Stand-in for Xamarin.Essentials' device APIs the app calls, answered from the phone stand-in's state.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Android.App;
using Android.OS;
using Android.Stubs;

namespace Xamarin.Essentials
{
    public static partial class Platform
    {
        /// <summary>
        /// Answers these Essentials device APIs from the current phone object's settings rather
        /// than from the operating system, so every call reflects whatever that object holds at
        /// that moment.
        /// </summary>
        public static Activity CurrentActivity { get; private set; }
        public static void Init(Activity activity, Bundle bundle) => CurrentActivity = activity;
        /// <summary>
        /// The body is empty here, so no permission result is passed on, whereas Essentials uses
        /// this call to complete pending permission requests.
        /// </summary>
        public static void OnRequestPermissionsResult(int requestCode, string[] permissions, Android.Content.PM.Permission[] grantResults) { }
    }

    public enum NetworkAccess { Unknown = 0, None = 1, Local = 2, ConstrainedInternet = 3, Internet = 4 }
    public enum ConnectionProfile { Unknown = 0, Bluetooth = 1, Cellular = 2, Ethernet = 3, WiFi = 4 }

    public static partial class Connectivity
    {
        /// <summary>
        /// This only ever gives Internet or None, unlike Essentials, which can also report Local,
        /// ConstrainedInternet or Unknown.
        /// </summary>
        public static NetworkAccess NetworkAccess => Phone.Current.NetworkOn ? NetworkAccess.Internet : NetworkAccess.None;
        public static IEnumerable<ConnectionProfile> ConnectionProfiles
            => !Phone.Current.NetworkOn ? new ConnectionProfile[0] : Phone.Current.WifiOn ? new[] { ConnectionProfile.WiFi } : new[] { ConnectionProfile.Cellular };
    }

    public static partial class DeviceInfo
    {
        public static string Name => Phone.Current.DeviceName;
        public static string VersionString => Phone.Current.OsVersion;
    }

    public static partial class AppInfo
    {
        public static string PackageName => Phone.Current.PackageName;
    }

    public static partial class VersionTracking
    {
        public static string CurrentVersion => Phone.Current.VersionName;
    }

    public readonly partial struct DisplayInfo
    {
        public DisplayInfo(double width, double height, double density) { Width = width; Height = height; Density = density; }
        public double Width { get; }
        public double Height { get; }
        public double Density { get; }
    }

    public static partial class DeviceDisplay
    {
        /// <summary>
        /// The size and density are fixed here, whereas Essentials reads them from the real
        /// display.
        /// </summary>
        public static DisplayInfo MainDisplayInfo => new DisplayInfo(1080, 2340, 3);
    }

    public static partial class Clipboard
    {
        public static bool HasText => !string.IsNullOrEmpty(Phone.Current.Clipboard);
        public static Task SetTextAsync(string text) { Phone.Current.Clipboard = text; return Task.CompletedTask; }
    }

    public partial class Location
    {
        public Location() { }
        public Location(double latitude, double longitude) { Latitude = latitude; Longitude = longitude; }
        public double Latitude { get; set; }
        public double Longitude { get; set; }
    }

    public partial class Placemark
    {
        public Location Location { get; set; }
        public string CountryCode { get; set; }
        public string CountryName { get; set; }
        public string FeatureName { get; set; }
        public string AdminArea { get; set; }
    }

    public enum GeolocationAccuracy { Default = 0, Lowest = 1, Low = 2, Medium = 3, High = 4, Best = 5 }

    public partial class GeolocationRequest
    {
        public GeolocationRequest() { }
        public GeolocationRequest(GeolocationAccuracy accuracy) { DesiredAccuracy = accuracy; }
        public GeolocationAccuracy DesiredAccuracy { get; set; }
    }

    public partial class FeatureNotEnabledException : InvalidOperationException
    {
        public FeatureNotEnabledException() { }
        public FeatureNotEnabledException(string message) : base(message) { }
    }

    public partial class PermissionException : UnauthorizedAccessException
    {
        public PermissionException(string message) : base(message) { }
    }

    public static partial class Geolocation
    {
        /// <summary>
        /// The request's accuracy is ignored in this stub, whereas Essentials uses it to choose how
        /// precise the fix should be.
        /// </summary>
        public static Task<Location> GetLocationAsync(GeolocationRequest request)
        {
            var phone = Phone.Current;
            if (!phone.LocationPermitted) throw new PermissionException("LocationWhenInUse permission was not granted: Denied");
            if (!phone.GpsOn) throw new FeatureNotEnabledException("Location services are not enabled on device.");
            var fix = phone.Location;
            return Task.FromResult(fix == null ? null : new Location(fix.Latitude, fix.Longitude));
        }
    }

    public static partial class Geocoding
    {
        /// <summary>The phone's geocoder table entries within one degree of the point, nearest first.</summary>
        public static Task<IEnumerable<Placemark>> GetPlacemarksAsync(double latitude, double longitude)
        {
            // Unlike the Android geocoder service, this sums the latitude and longitude
            // differences and keeps entries with a sum of 1 or less, so (31.5, 121.2) against the
            // Shanghai entry gives 0.2696 + 0.2737 = 0.5433, which is kept.
            double Dist(Placemark p) => Math.Abs(p.Location.Latitude - latitude) + Math.Abs(p.Location.Longitude - longitude);
            var hits = Phone.Current.Geocoder.Where(p => p.Location != null && Dist(p) <= 1).OrderBy(Dist)
                .Select(p => new Placemark { Location = p.Location, CountryCode = p.CountryCode, CountryName = p.CountryName, FeatureName = p.FeatureName, AdminArea = p.AdminArea })
                .ToList();
            return Task.FromResult<IEnumerable<Placemark>>(hits);
        }
    }
}
