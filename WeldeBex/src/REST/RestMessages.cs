/*
 * Fetches the messages of one installation over a date range and parses the JSON body into Message
 * objects, returning them with the HTTP status.
 */
using WeldeBex.Models;
using System.Collections.Generic;
using System.Net;
using System.Threading.Tasks;
using Newtonsoft.Json;

namespace WeldeBex.REST
{
    public class RestMessages
    {
        private API api;
        private JsonSerializerSettings jsonSettings;

        public RestMessages()
        {
            api = new API(App.APIRoot + "messages/");
            // Absent or null JSON fields keep their defaults, unknown fields are skipped, and
            // dates are converted to the phone's local time.
            jsonSettings = new JsonSerializerSettings
            {
                NullValueHandling = NullValueHandling.Ignore,
                MissingMemberHandling = MissingMemberHandling.Ignore,
                DateTimeZoneHandling = DateTimeZoneHandling.Local
            };
        }

        public async Task<(HttpStatusCode, List<Message>)> GetAllMessages(string user, string password, string idInstallation, DateRange dateRange)
        {
            // The query is the installation ID followed by the date range in RestDatalog's format,
            // appended to the messages/ path.
            string lQuery = idInstallation + RestDatalog.FormatDateRange(dateRange);
            var (responseCode, lResponse) = await api.Call(user, password, lQuery);
            List<Message> messages = JsonConvert.DeserializeObject<List<Message>>(lResponse, jsonSettings);
            return (responseCode, messages);
        }
    }
}
