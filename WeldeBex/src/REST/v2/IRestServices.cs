/*
 * Reads the portal's service status in a given culture, together with the HTTP status.
 */
using System.Globalization;
using System.Net;
using System.Threading.Tasks;
using WeldeBex.Models;

namespace WeldeBex.REST.v2
{
	public interface IRestServices
	{
		Task<(HttpStatusCode StatusCode, ServiceStatus ServiceStatus)> GetServiceStatus(CultureInfo culture);
	}
}
