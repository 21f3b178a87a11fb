// Stand-in for Syncfusion.Licensing (the NuGet package is not served here): only the one call
// RaceVision's and the ScoringEngine's App.Application_Startup make. No Syncfusion control is used
// anywhere, so there is nothing to unlock; the licence key is refused and never kept.
namespace Syncfusion.Licensing
{
    public static class SyncfusionLicenseProvider
    {
        /// <summary>
        /// Refuses every key: nothing is registered, whatever is passed.
        /// </summary>
        public static void RegisterLicense(string licenseKey)
        {
        }
    }
}
