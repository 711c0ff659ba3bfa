/*
 * Declares the datalog queries and the cancellation of pending requests. The queries are days with
 * data, power lines and energy bars for a date range, and each returns the HTTP status with its
 * result.
 */
using System;
using WeldeBex.Models;
using System.Collections.Generic;
using System.Net;
using System.Threading.Tasks;

namespace WeldeBex.REST
{
    interface IRestDatalog
    {
        Task<(HttpStatusCode, List<DateTime>)> GetAvailableDates(string user, string password, string idInstallation);
        Task<(HttpStatusCode,List<GraphLine>)> GetSystemPower(string user, string password, string idInstallation, DateRange dateRange);
        Task<(HttpStatusCode, List<GraphBar>)> GetSystemEnergy(string user, string password, string idInstallation, DateRange dateRange);
        void CancelAllRunningRequests();
    }
}
