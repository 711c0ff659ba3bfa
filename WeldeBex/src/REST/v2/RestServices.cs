/*
 * Fetches the service status for a culture's language from the v2 API through one shared instance,
 * returning the HTTP status with the deserialized body.
 */
using Newtonsoft.Json;
using RestSharp;
using WeldeBex.Models;
using System.Globalization;
using System.Net;
using System.Threading.Tasks;

namespace WeldeBex.REST.v2
{
	public class RestServices : IRestServices
	{
		private static RestServices _instance;

		public const string SERVICE_STATUS_PATH = "/serviceStatus/{0}/{1}";

		public const string SERVICE_IDENTIFIER = "esmo";

		private APIv2 APIv2;

		/// <summary>
		/// The single instance is created on first access and reused afterwards.
		/// </summary>
		public static RestServices Instance => _instance ?? (_instance = new RestServices());

		private RestServices()
		{
			APIv2 = new APIv2(new System.Threading.CancellationTokenSource());
		}

		public async Task<(HttpStatusCode StatusCode, ServiceStatus ServiceStatus)> GetServiceStatus(CultureInfo culture)
		{
			// For culture "en-US" the requested path is "/serviceStatus/en/esmo".
			IRestResponse rsp = await APIv2.Get(string.Format(SERVICE_STATUS_PATH, culture.TwoLetterISOLanguageName, SERVICE_IDENTIFIER));

			try
			{
				var res = JsonConvert.DeserializeObject<ServiceStatus>(rsp.Content);

				return (rsp.StatusCode, res);
			}
			catch
			{
				return (HttpStatusCode.InternalServerError, null);
			}
		}
	}
}
