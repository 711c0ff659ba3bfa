/*
 * Fetches datalog series for one installation from the REST API under the datalog/ root and turns
 * each JSON reply into model lists. Every Get method builds a relative path from a route constant
 * and the installation ID, plus a from/to query for the graph series. It then awaits api.Call and
 * deserializes the body with the shared settings. Each method returns the HTTP status together
 * with the parsed result, leaving status checks to the caller. All requests go through one API
 * object that holds the same cancellation source as this instance.
 */
using System;
using WeldeBex.Models;
using System.Collections.Generic;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json;

namespace WeldeBex.REST
{
    public class RestDatalog : IRestDatalog
    {
        /// <summary>
        /// Each route ends with a slash so the installation ID is appended directly as the next
        /// path segment, for example "system-power/" plus "7" gives "system-power/7".
        /// </summary>
        public const string AVAILABLE_DATE_API_ROUTE = "available-dates/";
        public const string SYSTEM_POWER_API_ROUTE = "system-power/";
        public const string SYSTEM_ENERGY_API_ROUTE = "system-energy/";
        public const string SYSTEM_AUTARKY_API_ROUTE = "system-autarky/";

        public const string FROM_QUERY_PARAM_KEY = "from";
        public const string TO_QUERY_PARAM_KEY = "to";

        /// <summary>
        /// One source is shared by every running request from this instance. A cancel replaces it,
        /// so later calls on the same instance still run.
        /// </summary>
        internal CancellationTokenSource CancelTokenSource;

        private API api;
        /// <summary>
        /// Local zone handling converts parsed dates to local time; unknown JSON members are
        /// skipped, and null values leave members at their defaults.
        /// </summary>
        private JsonSerializerSettings jsonSettings;

        public RestDatalog()
        {
            CancelTokenSource = new CancellationTokenSource();
            // The API object gets the same source as this instance, so cancelling that source
            // reaches requests sent through api.
            api = new API(App.APIRoot + "datalog/", CancelTokenSource);
            jsonSettings = new JsonSerializerSettings
            {
                NullValueHandling = NullValueHandling.Ignore,
                MissingMemberHandling = MissingMemberHandling.Ignore,
                DateTimeZoneHandling = DateTimeZoneHandling.Local
            };
        }

        public void CancelAllRunningRequests()
        {
            // The old source is cancelled before it is replaced, and both this field and api get
            // the new source; setting only the field would leave api holding the cancelled source.
            CancelTokenSource.Cancel();
            api.CancelTokenSource = CancelTokenSource = new CancellationTokenSource();
        }
        
        public async Task<(HttpStatusCode, List<DateTime>)> GetAvailableDates(string user, string password, string idInstallation)
        {
            string lQuery = AVAILABLE_DATE_API_ROUTE + idInstallation;
            var (responseCode, lResponse) = await api.Call(user, password, lQuery);
            // An empty body on non-OK status deserializes to null, not to an empty list.
            List<DateTime> dates = JsonConvert.DeserializeObject<List<DateTime>>(lResponse, jsonSettings);
            return (responseCode, dates);
        }

        /// <summary>
        /// The power, energy and autarky methods differ only in route and result type; each returns
        /// the status exactly as api.Call gave it, so a caller must check it before using the list,
        /// which is null whenever the body is empty.
        /// </summary>
        public async Task<(HttpStatusCode, List<GraphLine>)> GetSystemPower(string user, string password, string idInstallation, DateRange dateRange)
        {
            string lQuery = SYSTEM_POWER_API_ROUTE + idInstallation + FormatDateRange(dateRange);
            var (responseCode, lResponse) = await api.Call(user, password, lQuery);
            List<GraphLine> summary = JsonConvert.DeserializeObject<List<GraphLine>>(lResponse, jsonSettings);
            return (responseCode, summary);
        }
        
        public async Task<(HttpStatusCode, List<GraphBar>)> GetSystemEnergy(string user, string password, string idInstallation, DateRange dateRange)
        {
            string lQuery = SYSTEM_ENERGY_API_ROUTE + idInstallation + FormatDateRange(dateRange);
            var (responseCode, lResponse) = await api.Call(user, password, lQuery);
            List<GraphBar> summary = JsonConvert.DeserializeObject<List<GraphBar>>(lResponse, jsonSettings);
            return (responseCode, summary);
        }

        public async Task<(HttpStatusCode, List<GraphAutarky>)> GetAutarky(string user, string password, string idInstallation, DateRange dateRange)
        {
            string lQuery = SYSTEM_AUTARKY_API_ROUTE + idInstallation + FormatDateRange(dateRange);
            var (responseCode, lResponse) = await api.Call(user, password, lQuery);
            List<GraphAutarky> summary = JsonConvert.DeserializeObject<List<GraphAutarky>>(lResponse, jsonSettings);
            return (responseCode, summary);
        }

        internal static string FormatDateRange(DateRange dateRange)
        {
            // The end is the last second of ToDate. Example: for ToDate 2nd the range ends at 2nd
            // 23:59:59, in sortable "s" format, which has no time zone.
            return "?from=" + dateRange.FromDate.ToString("s") + "&to=" + dateRange.ToDate.AddDays(1).AddSeconds(-1).ToString("s");
        }
    }
}
