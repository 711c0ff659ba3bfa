/*
 * Fetches autarky figures for the current installation over the graph date range and exposes them
 * for binding. LoadData reads the stored user and password hashes and the installation ID, copies
 * the graph bounds from VStorage into a reused DateRange and calls the REST client. On an OK
 * status it converts the payload and sets HasData; on any other status it only clears HasData, so
 * AutarkyData keeps its earlier value.
 */
using System;
using System.Linq;
using System.Net;
using WeldeBex.Models;
using WeldeBex.REST;
using WeldeBex.Storage;
using WeldeBex.Utils;
using Xamarin.CommunityToolkit.ObjectModel;

namespace WeldeBex.ViewModel
{
    public class AutarkyViewModel : ObservableObject
    {
        private AutarkyData autarkyData;
        public AutarkyData AutarkyData
        {
            get => autarkyData;
            set
            {
                autarkyData = value;
                OnPropertyChanged("AutarkyData");
            }
        }

        private RestDatalog restDatalog = new RestDatalog();
        private bool hasData;
        public bool HasData
        {
            get => hasData;
            set
            {
                hasData = value;
                OnPropertyChanged("HasData");
            }
        }
        private DateRange dateRange = new DateRange();
        private string password;
        private string user;

        /// <summary>
        /// Callers cannot await this method, so results reach them only through change
        /// notifications on HasData and AutarkyData.
        /// </summary>
        public async void LoadData()
        {
            password = await Storage.Storage.PasswordHashAsync();
            user = await Storage.Storage.UserHashAsync();
            string installationID = Storage.Storage.CurrentInstallationID();

            // The same DateRange instance is overwritten on every call.
            dateRange.FromDate = VStorage.GraphsMinDate;
            dateRange.ToDate = VStorage.GraphsMaxDate;
            var result = await restDatalog.GetAutarky(user, password, installationID, dateRange);

            // Item1 holds the HTTP status and Item2 the payload.
            if (result.Item1 != HttpStatusCode.OK)
            {
                HasData = false;
                return;
            }

            // HasData turns true before AutarkyData is replaced, so a binding can briefly show the
            // previous data.
            HasData = true;
            AutarkyData = AutarkyApiToDataConverter.convertGraphAutarkyToAutarkyData(result.Item2);
            // The first info row, if any, has no line above it.
            if (AutarkyData.Informations.Any())
                AutarkyData.Informations.First().ShowLineUpper = false;
        }

    }
}
