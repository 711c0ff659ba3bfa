/*
 * Wraps a RestSharp client for one base address and sends GET or DELETE requests that carry the
 * user and password hashes as headers, returning the HTTP status together with the body. Call and
 * Delete both pass to sendRequest. sendRequest skips the request while the app is asleep, applies
 * the optional cancellation source and turns any exception into a NotImplemented status.
 */
using System;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using RestSharp;
using Xamarin.Forms;

namespace WeldeBex.REST
{
    public class API
    {
        private RestClient _client;
        /// <summary>
        /// Read on each request; when it is null, the request runs without a cancellation token.
        /// </summary>
        internal CancellationTokenSource CancelTokenSource;

        public API(string clientPath, CancellationTokenSource cts = null)
        {
            _client = new RestClient(clientPath);
            CancelTokenSource = cts;
        }
        
        public Task<(HttpStatusCode, string)> Call(string user, string password, string query) =>
            sendRequest(user, password, query, Method.GET);

        public Task<(HttpStatusCode, string)> Delete(string user, string password, string query) =>
            sendRequest(user, password, query, Method.DELETE);

        private async Task<(HttpStatusCode,string)> sendRequest(string user, string password, string query, Method method)
        {
            // Stays NotImplemented when an exception is thrown before a response arrives.
            var statusCode = HttpStatusCode.NotImplemented;
            var lRequest = new RestRequest(query, method);  
            var lResponse = string.Empty;

            // A sleeping app gets status 0 and an empty body. A network failure below also gives
            // 0, but here no alert is sent.
            if ((Application.Current as App).IsAppAsleep)
            {
                // app in backgroud, should not perform requests
                return (default(HttpStatusCode), string.Empty);
            }
            try
            {
                lRequest.AddHeader("PHASH", password);
                lRequest.AddHeader("UHASH", user);
                IRestResponse lRestResponse;
                if (CancelTokenSource != null)
                    lRestResponse = await _client.ExecuteTaskAsync(lRequest, CancelTokenSource.Token);
                else
                    lRestResponse = await _client.ExecuteTaskAsync(lRequest);

                statusCode = lRestResponse.StatusCode;
                // Only a 200 answer passes its body on; any other status returns an empty string.
                if (statusCode == HttpStatusCode.OK)
                {
                    lResponse = lRestResponse.Content;
                }
                else if (statusCode == 0)
                {
                    // RestSharp reports status 0 when no HTTP response was received, and that is
                    // broadcast on MessagingCenter as alert_network with the current application
                    // as sender.
                    MessagingCenter.Send(Application.Current, "alert_network");
                }
            }
            catch (Exception e)
            {
                // likely error at some point, catch it to make sure we still return a result
            }
            
            return (statusCode, lResponse);
        }
    }
}
