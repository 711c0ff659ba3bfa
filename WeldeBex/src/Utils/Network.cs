/*
 * True only for full internet access, not for constrained or local-only access.
 */
using Xamarin.Essentials;

namespace WeldeBex.Utils
{
    public static class Network
    {
        public static bool HasConnectivity()
        {
            return Connectivity.NetworkAccess == NetworkAccess.Internet;
        }
    }
}
