using System.Globalization;
using System.Net;
using WeldeBex.REST.v2;

namespace WeldeBex.Utils
{
    public static class ServiceCheck
    {
        /// <summary>
        /// Stores the portal's service status in the UI language, or clears it when none could be
        /// read.
        /// </summary>
        public static async void checkAPIServiceStatus()
        {
            var (statusCode, serviceStatus) = await RestServices.Instance.GetServiceStatus(CultureInfo.CurrentUICulture);
            if (statusCode == HttpStatusCode.OK && serviceStatus != null)
                Storage.Storage.StoreServiceStatus(serviceStatus);
            else
                Storage.Storage.CleanServiceStatus();
        }
    }
}
