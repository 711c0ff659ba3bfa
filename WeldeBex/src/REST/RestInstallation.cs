/*
 * Calls the REST endpoints under the installation/ root to list installations and to fetch
 * synoptic, information and picture data for one installation ID. Each method builds a relative
 * path, awaits api.Call and deserializes the body into a model with the shared settings, returning
 * it together with the HTTP status. GetInstallations also keeps its result in the Installations
 * property.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using RestSharp;
using Newtonsoft.Json;
using WeldeBex.Models;
using WeldeBex.REST;
using static WeldeBex.Resources.AppResources;

namespace WeldeBex.REST
{
    /// <summary>
    /// Wraps the installation endpoints, which all use one shared cancellation source.
    /// </summary>
    public class RestInstallation : IRestInstallation
    {
        /// <summary>
        /// Passed to api in the constructor; CancelAllRunningRequests cancels it and gives both
        /// this field and api a fresh source, so later calls still run.
        /// </summary>
        internal CancellationTokenSource CancelTokenSource;
        
        /// <summary>
        /// Set only by GetInstallations, through the private setter.
        /// </summary>
        public List<Installation> Installations { get; private set; }

        private readonly API api;
        private readonly JsonSerializerSettings jsonSettings;

        public RestInstallation()
        {
            CancelTokenSource = new CancellationTokenSource();
            api = new API(App.APIRoot + "installation/", CancelTokenSource);
            // Unlike the datalog client, no date zone handling is set, so dates in these replies
            // keep the default Newtonsoft handling, which keeps the kind given in the JSON.
            jsonSettings = new JsonSerializerSettings
            {
                NullValueHandling = NullValueHandling.Ignore,
                MissingMemberHandling = MissingMemberHandling.Ignore
            };
        }

        public void CancelAllRunningRequests()
        {
            CancelTokenSource.Cancel();
            api.CancelTokenSource = CancelTokenSource = new CancellationTokenSource();
        }

        public async Task<(HttpStatusCode, List<Installation>)> GetInstallations(string user, string password)
        {
            // Replacing the list before the await means anyone reading Installations during the
            // call sees an empty list rather than the previous one.
            Installations = new List<Installation>();
            var queryUri = "installations";
            var (lResponseCode, lResponse) = await api.Call(user, password, queryUri);
            // On failure the body is empty, so this sets Installations back to null.
            Installations = JsonConvert.DeserializeObject<List<Installation>>(lResponse, jsonSettings);
            return (lResponseCode, Installations);
        }

        public async Task<(HttpStatusCode, InstallationSynoptic)> GetInstallationSynoptic(string user, string password, string idInstallation)
        {
            // The reply carries power, battery and energy together in one object.
            var lQuery = $"synoptic/" + idInstallation;
            var (responseCode, lResponse) = await api.Call(user, password, lQuery);
            var samples = JsonConvert.DeserializeObject<InstallationSynoptic>(lResponse, jsonSettings);
            return (responseCode, samples);
        }

        public async Task<(HttpStatusCode, InstallationInformations)> GetInstallationInformations(string user, string password, string idInstallation)
        {
            // The installation ID is the path itself, and the language comes from the current app
            // resources.
            var lQuery = idInstallation + "?language=" + CurrentLanguage;
            var (responseCode, lResponse) = await api.Call(user, password, lQuery);
            var informations = JsonConvert.DeserializeObject<InstallationInformations>(lResponse, jsonSettings);
            return (responseCode, informations);
        }

        public async Task<(HttpStatusCode, PicturesData)> GetInstallationPictures(string user, string password, string idInstallation)
        {
            // The interpolated-string prefix has no placeholders, so the path is just "pictures/"
            // followed by the ID, built the same way as the synoptic path.
            var lQuery = $"pictures/" + idInstallation;
            var (responseCode, lResponse) = await api.Call(user, password, lQuery);
            var pictures = JsonConvert.DeserializeObject<PicturesData>(lResponse, jsonSettings);
            return (responseCode, pictures);
        }
    }
}
