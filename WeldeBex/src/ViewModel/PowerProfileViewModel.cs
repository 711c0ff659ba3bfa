/*
 * Loads power readings for the current installation over the shared graph date range and exposes
 * them as line series. The flow matches the energy view: stored credentials, a datalog request,
 * then a fresh series collection built from the visible series on success. Series whose unit
 * differs from the first series' unit are plotted on a second vertical axis made in the
 * constructor, so two units can share one chart.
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
    public class PowerProfileViewModel : ObservableObject
    {

        ChartSeriesCollection series;
        bool hasData;
        string unit;
        /// <summary>
        /// One secondary axis shared by every series whose unit differs from Unit, even when those
        /// series differ from each other too.
        /// </summary>
        NumericalAxis Axis2;

        public ChartSeriesCollection Series { get => series; set { series = value; OnPropertyChanged(nameof(Series)); } }
        public bool HasData { get => hasData; set { hasData = value; OnPropertyChanged(nameof(HasData)); } }

        public string Unit { get => unit; set { unit = value; OnPropertyChanged(nameof(Unit)); } }

        public DateTime StartDate => VStorage.GraphsMinDate;
        public DateTime EndDate => VStorage.GraphsMaxDate;


        public async void LoadData()
        {
            var restDatalog = new RestDatalog();
            string password = await Storage.Storage.PasswordHashAsync();
            string hash = await Storage.Storage.UserHashAsync();
            string installId = Storage.Storage.CurrentInstallationID();

            var dateRange = new DateRange() { FromDate = StartDate, ToDate = EndDate };

            var result = await restDatalog.GetSystemPower(hash, password, installId, dateRange);

            if (result.Item1 == HttpStatusCode.OK)
            {
                // This local shadows the series field; the field changes only through the Series
                // setter below.
                var series = new ChartSeriesCollection();
                // First series defines the primary unit; none without series.
                Unit = result.Item2.FirstOrDefault()?.Unit;

                result.Item2.Where(s => s.Visible).ToList().ForEach(serie =>
                {
                    var lineSeries = new FastLineSeries
                    {
                        ItemsSource = serie.Points,
                        XBindingPath = "x",
                        YBindingPath = "y",
                        Label = il8n.TranslateStringExtension.Translate("userRef_" + serie.UserRef) ?? serie.Name.ToString()
                    };

                    // Example: if the first series is in W and another in %, the % series goes on
                    // Axis2 while W series stay on the chart's default vertical axis.
                    if (serie.Unit != Unit)
                        lineSeries.YAxis = Axis2;


                    string resourceKey = "color_" + serie.UserRef;

                    if (Application.Current.Resources.TryGetValue(resourceKey, out object resource))
                    {
                        lineSeries.Color = (Xamarin.Forms.Color)resource;
                    }

                    series.Add(lineSeries);
                });

                Series = series;
                
                HasData = true;
            }
            else
            {
                HasData = false;
            }
        }


        public PowerProfileViewModel()
        {

            series = new ChartSeriesCollection();

            // Placed opposite the default axis, with a fixed range of 0 to 110 rather than one
            // fitted to the data.
            Axis2 = new NumericalAxis()
            {
                OpposedPosition = true,
                Minimum = 0,
                Maximum = 110
            };
        }
    }
}
