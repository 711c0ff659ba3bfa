/*
 * Fetches installation data, messages and available days through the REST classes, using the
 * stored hashes and the current installation ID. The results are kept in static properties for
 * pages to read. Each loader sets IsAuthorized from 200 or 401 answers. GetInstallData also tracks
 * service availability and success, clears the previous values and raises
 * OnInstallationDataReloaded after a good load. GetAvailabilityDates turns the server's list of
 * days into blackout days and a graph date range.
 */
using WeldeBex.Models;
using WeldeBex.REST;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using static WeldeBex.Resources.AppResources;

namespace WeldeBex.Storage
{
    /// <summary>
    /// Holds the last fetched installation data in memory for the UI. GetInstallData must run first
    /// because it creates the REST client used by CancelRunningRequests.
    /// </summary>
    public static class VStorage
    {
        public static InstallationPower InstallPower { get; set; }
        public static InstallationBattery InstallBattery { get; set; }
        public static InstallationEnergy InstallEnergy { get; set; }
        public static InstallationInformations InstallInfos { get; set; }
        public static List<GraphLine> Lines { get; set; }
        public static List<Message> Messages { get; set; }
        /// <summary>
        /// Set only by GetInstallData: true for any 2xx status.
        /// </summary>
        public static bool LastRequestSucceeded { get; private set; }

        /// <summary>
        /// False after a service-unavailable answer, true again after a successful one.
        /// </summary>
        public static bool IsServiceAvailable { get; private set; } = true;

        /// <summary>
        /// Shared by all loaders; any status other than 200 or 401 leaves it unchanged.
        /// </summary>
        public static bool IsAuthorized { get; set; }
        /// <summary>
        /// Days without data between the newest and oldest available day, plus the day after the
        /// newest.
        /// </summary>
        public static List<DateTime> BlackoutDates { get; set; }
        public static List<DateTime> AvailableDates { get; set; }
        public static DateTime GraphsMinDate { get; set; }
        public static DateTime GraphsMaxDate { get; set; }

        /// <summary>
        /// Raised with a null sender and null arguments, and only after a successful synoptic load.
        /// </summary>
        public static event EventHandler OnInstallationDataReloaded;

        /// <summary>
        /// Created by GetInstallData; GetInstallInfos uses its own local instance instead.
        /// </summary>
        private static RestInstallation restInstallation;
        /// <summary>
        /// Shared by GetAvailabilityDates and GetInstallData, and GetInstallData replaces it on
        /// each call.
        /// </summary>
        private static RestDatalog restDataLogs;

        public static bool HasAvailableDates()
        {
            return AvailableDates != null && AvailableDates.Count > 0;
        }

        /// <summary>
        /// Messages, Lines and the date fields are left untouched.
        /// </summary>
        public static void ResetVStorage()
        {
            InstallPower = null;
            InstallBattery = null;
            InstallEnergy = null;
            InstallInfos = null;
        }

        public static void CancelRunningRequests()
        {
            restInstallation.CancelAllRunningRequests();
        }

        public static async Task GetAvailabilityDates()
        {
            // Reuses the datalog client if one already exists.
            restDataLogs ??= new RestDatalog();
            var password = await Storage.PasswordHashAsync();
            var user = await Storage.UserHashAsync();
            var idInstallation = Storage.CurrentInstallationID();

            var (lResponse, dates) = await restDataLogs.GetAvailableDates(user, password, idInstallation);
            // A null list becomes empty, so the count checks below need no null handling.
            dates ??= new List<DateTime>();
            
            if (lResponse == System.Net.HttpStatusCode.OK)
            {
                var blackoutDates = new List<DateTime>();

                if (dates.Count > 0)
                {
                    var stop = dates[dates.Count - 1];
                    // The list is read newest first: index 0 is the newest day and the last entry
                    // is the oldest.
                    var today = dates[0];
                    var current = today.AddDays(1);
                    // Walks back one day at a time from the day after the newest down to the
                    // oldest, with i+1 pointing at the next expected available day. A matching day
                    // advances i; any other day becomes a blackout day. Example: days 10, 9 and 7
                    // give blackouts 11 and 8, and the loop ends once 7 is matched. Matching uses
                    // exact DateTime equality, time of day included.
                    for (var i = -1; current >= stop && i < dates.Count - 1; current = current.AddDays(-1))
                    {
                        if (current == dates[i + 1])
                        {
                            i++;
                            continue;
                        }

                        blackoutDates.Add(current);
                    }

                    GraphsMaxDate = today;
                    GraphsMinDate = today.AddDays(-2); // including visible 3rd day in the past
                }
                else
                {
                    GraphsMaxDate = DateTime.Today;
                    GraphsMinDate = DateTime.Today;
                }

                BlackoutDates = blackoutDates;
                AvailableDates = dates;
                // When days exist, these values replace the ones set above, so the range ends as
                // the newest day and the day before it.
                if (AvailableDates.Count > 0)
                {
                    GraphsMaxDate = AvailableDates[0];
                    GraphsMinDate = GraphsMaxDate.AddDays(-1);
                }
            }
            else if (lResponse == System.Net.HttpStatusCode.NotFound)
            {
                // A 404 narrows the graphs to today and leaves the blackout and available days as
                // they were; any other failure changes nothing.
                GraphsMaxDate = DateTime.Today;
                GraphsMinDate = DateTime.Today;
            }
        }

        public static async Task GetInstallData()
        {
            // New clients are made on each call, so CancelRunningRequests acts on the installation
            // client from the latest load.
            restInstallation = new RestInstallation();
            restDataLogs = new RestDatalog();

            var password = await Storage.PasswordHashAsync();
            var user = await Storage.UserHashAsync();
            var idInstallation = Storage.CurrentInstallationID();
            // Asynchronous REST Calls
            // Context : the three datas are collected in one HTTP request
            (var lResponse, var synoptic) = await restInstallation.GetInstallationSynoptic(user, password, idInstallation);

            // reset data anyway, so the UI is showing we have no data
            ResetVStorage();

            // Only a 200 fills the data; after a 401 or 503 the values stay null from the reset
            // above. InstallInfos is cleared by the reset but not refilled here.
            if (lResponse == System.Net.HttpStatusCode.OK)
            {
                IsAuthorized = true;
                IsServiceAvailable = true;
                
                InstallPower = synoptic.Power;
                InstallBattery = synoptic.Battery;
                InstallEnergy = synoptic.Energy;
                OnInstallationDataReloaded?.Invoke(null, null);
            }
            else if (lResponse == System.Net.HttpStatusCode.Unauthorized)
            {
                IsAuthorized = false;
            } else if (lResponse == System.Net.HttpStatusCode.ServiceUnavailable)
            {
                IsServiceAvailable = false;
            }
            // Example: 204 gives true, while 401 or 0 gives false.
            LastRequestSucceeded = (int) lResponse < 300 && (int) lResponse >= 200;
        }
        public static async Task GetInstallInfos()
        {
            var password = await Storage.PasswordHashAsync();
            var user = await Storage.UserHashAsync();
            var idInstallation = Storage.CurrentInstallationID();

            RestInstallation restInstallation = new RestInstallation();

            var (lResponse, infos) = await restInstallation.GetInstallationInformations(user, password, idInstallation);
            if (lResponse == System.Net.HttpStatusCode.OK)
            {
                IsAuthorized = true;
                InstallInfos = infos;
            }
            else if (lResponse == System.Net.HttpStatusCode.Unauthorized)
            {
                IsAuthorized = false;
            }
        }
        public static async Task GetMessages()
        {
            RestMessages restMessages = new RestMessages();

            var password = await Storage.PasswordHashAsync();
            var user = await Storage.UserHashAsync();
            var idInstallation = Storage.CurrentInstallationID();
            // Messages cover the last 14 days up to and including today.
            var dateRange = new DateRange {FromDate = DateTime.Today.AddDays(-14), ToDate = DateTime.Today};

            var (lResponse, messages) = await restMessages.GetAllMessages(user, password, idInstallation, dateRange);
            if (lResponse == System.Net.HttpStatusCode.OK)
            {
                IsAuthorized = true;
                // A failed answer other than 401 keeps the previous messages.
                Messages = messages;
            }
            else if (lResponse == System.Net.HttpStatusCode.Unauthorized)
            {
                IsAuthorized = false;
            }
        }
    }
}
