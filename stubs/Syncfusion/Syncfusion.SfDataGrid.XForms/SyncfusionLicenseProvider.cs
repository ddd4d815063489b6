// Stands in for Syncfusion's Syncfusion.Licensing (SyncfusionLicenseProvider.RegisterLicense).
namespace Syncfusion.Licensing
{
    public static class SyncfusionLicenseProvider
    {
        /// <summary>Accepts the key the app registers; it is neither checked nor used.</summary>
        public static void RegisterLicense(string licenseKey) { }
    }
}
