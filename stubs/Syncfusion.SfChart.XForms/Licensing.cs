// Stand-in for Syncfusion SfChart for Xamarin.Forms: the licence entry point the app calls.

namespace Syncfusion.Licensing
{
    public static class SyncfusionLicenseProvider
    {
        public static void RegisterLicense(string licenseKey)
        {
            // The stand-in accepts no key: the controls stay unlicensed.
        }
    }
}
