/*
 * Declares fetching an installation's pictures along with the HTTP status, and cancelling pending
 * requests.
 */
using System.Net;
using System.Threading.Tasks;
using RestSharp;
using WeldeBex.Models;
using WeldeBex.REST;

namespace WeldeBex.REST
{
    public interface IRestInstallation
    {
        Task<(HttpStatusCode, PicturesData)> GetInstallationPictures(string user, string password, string idInstallation);
        void CancelAllRunningRequests();
    }
}
