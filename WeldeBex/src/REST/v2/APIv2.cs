using System.Threading;
using System.Threading.Tasks;
using RestSharp;

namespace WeldeBex.REST.v2
{
	/// <summary>
	/// Wraps one RestClient for the v2 portal root; its requests need no credentials.
	/// </summary>
	public class APIv2
	{
		private RestClient _client;
		private CancellationTokenSource CancelTokenSource;

		public APIv2(CancellationTokenSource cts)
		{
			_client = new RestClient(App.APIv2Root);
			CancelTokenSource = cts;
		}

		public Task<IRestResponse> Get(string path) =>
			_client.ExecuteTaskAsync(new RestRequest(path, Method.GET), CancelTokenSource.Token);
	}
}
