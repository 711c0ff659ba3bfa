/*
 * Loads energy totals for the current installation over the shared graph date range and exposes
 * them as column series for a chart. LoadData reads stored credentials and calls the datalog
 * service. On success it builds a fresh series collection from the visible series, coloring each
 * from a matching application resource when one exists. The chart sees the result through the
 * Series, Unit and HasData notifications.
 */
using System;
using System.Net;
using Syncfusion.SfChart.XForms;
using WeldeBex.Models;
using WeldeBex.REST;
using System.Linq;
using Xamarin.Forms;
using WeldeBex.Storage;
using Xamarin.CommunityToolkit.ObjectModel;

namespace WeldeBex.ViewModel
{
    public class EnergyBalanceViewModel : ObservableObject
    {
        ChartSeriesCollection series = new ChartSeriesCollection();
        bool hasData;
        string unit;

        public ChartSeriesCollection Series { get => series; set { series = value; OnPropertyChanged(nameof(Series)); } }
        public bool HasData { get => hasData; set { hasData = value; OnPropertyChanged(nameof(HasData)); } }
        public string Unit { get => unit; set { unit = value; OnPropertyChanged(nameof(Unit)); } }

        /// <summary>
        /// Read live from shared storage, so each LoadData call uses the range in effect at that
        /// moment.
        /// </summary>
        public DateTime StartDate => VStorage.GraphsMinDate;
        public DateTime EndDate => VStorage.GraphsMaxDate;


        /// <summary>
        /// Async void: callers cannot await completion or catch its exceptions, and properties
        /// change only after the request returns.
        /// </summary>
        public async void LoadData()
        {
            var restDatalog = new RestDatalog();
            string password = await Storage.Storage.PasswordHashAsync();
            string hash = await Storage.Storage.UserHashAsync();
            string installId = Storage.Storage.CurrentInstallationID();

            var dateRange = new DateRange() { FromDate = StartDate, ToDate = EndDate };

            var result = await restDatalog.GetSystemEnergy(hash, password, installId, dateRange);

            if (result.Item1 == HttpStatusCode.OK)
            {
                var _series = new ChartSeriesCollection();

                // The unit shown is taken from the first series, visible or not; none without series.
                Unit = result.Item2.FirstOrDefault()?.Unit;

                result.Item2.Where(s => s.Visible).ToList().ForEach(serie =>
                {
                    var columnSeries = new ColumnSeries
                    {
                        ItemsSource = serie.Points,
                        XBindingPath = "x",
                        YBindingPath = "y",
                        Label = il8n.TranslateStringExtension.Translate("userRef_" + serie.UserRef) ?? serie.Name.ToString(),
                    };


                    // Series with no "color_" resource keep the chart's default color.
                    string resourceKey = "color_" + serie.UserRef;

                    if (Application.Current.Resources.TryGetValue(resourceKey, out object resource))
                    {
                        columnSeries.Color = (Xamarin.Forms.Color)resource;
                    }

                    _series.Add(columnSeries);
                });

                // The whole collection is swapped in one assignment, so a single notification
                // replaces every series.
                Series = _series;

                HasData = true;
            }
            else
            {
                // On failure only HasData changes; Series and Unit keep what the last successful
                // load set.
                HasData = false;
            }
        }
    }
}
