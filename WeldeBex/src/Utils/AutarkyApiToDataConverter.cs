/*
 * Turns the flat list of API entries into chart and info models. Pie entries are split by UserRef
 * prefix into up to three doughnuts, each built by convertListToGraphic with one part per entry
 * and a color model shared by all doughnuts of that kind. Info entries become one combined date
 * block plus one item per remaining entry. Only the first point of each entry is read.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Syncfusion.SfChart.XForms;
using WeldeBex.Models;
using WeldeBex.Resources;

namespace WeldeBex.Utils
{
    public class AutarkyApiToDataConverter
    {
        public const string PIE_TYPE = "pie";
        public const string INFO_TYPE = "info";

        public const string AUTARKY_USERREF_START = "autarky-";
        public const string SELF_CONSUMPTION_USERREF_START = "self-solar-";
        public const string SOLAR_COVERAGE_USERREF_START = "solar-";

        public const string AUTARKY_USERREF_SOLAR = "autarky-solar";
        public const string SELF_CONSUMPTION_USERREF_SOLAR = "self-solar-in-consumption";

        public const string FROM_DATE_USERREF = "from-date";
        public const string TO_DATE_USERREF = "to-date";
        public const string NUMBER_OF_DAYS_USERREF = "number-of-days";
        public const string MISSING_DAYS_USERREF = "missing-days";
        public const string DATE_INFO_USERREF_END = "-date";
        public const string DAYS_INFO_USERREF_END = "-days";

        /// <summary>
        /// The resource must exist and hold a sequence of Color when this type is first used; it is
        /// copied into a new list once and shared by every doughnut of this kind.
        /// </summary>
        public static readonly ChartColorModel AutarkyColorModel =
        new ChartColorModel()
        {
            Palette = ChartColorPalette.Custom,
            CustomBrushes = new List<Color>((IEnumerable<Color>)Application.Current.Resources["AutarkyColors"])
        };

        public static readonly ChartColorModel SelfConsumptionColorModel =
        new ChartColorModel()
        {
            Palette = ChartColorPalette.Custom,
            CustomBrushes = new List<Color>((IEnumerable<Color>)Application.Current.Resources["SelfConsumptionColors"])
        };

        public static readonly ChartColorModel SolarCoverageColorModel =
        new ChartColorModel()
        {
            Palette = ChartColorPalette.Custom,
            CustomBrushes = new List<Color>((IEnumerable<Color>)Application.Current.Resources["SolarCoverageColors"])
        };

        public static AutarkyData convertGraphAutarkyToAutarkyData(List<GraphAutarky> apiDatas)
        {
            var result = new AutarkyData()
            {
                Graphics = new List<GraphDoughnut>(),
                Informations = new List<IAutarkyInfo>()
            };

            var datas = apiDatas.FindAll(data => data.Type == PIE_TYPE);

            // The prefixes do not overlap, since "self-solar-..." does not start with "solar-", so
            // each pie entry lands in at most one group; entries matching no prefix are dropped.
            var graphAutarky = datas.FindAll(data => data.UserRef.StartsWith(AUTARKY_USERREF_START));

            if (graphAutarky?.Count > 0)
            {
                // The title value is the first point of the "autarky-solar" entry; First throws if
                // the group lacks that entry, so any autarky group must contain it.
                var value = graphAutarky.First(p => p.UserRef == AUTARKY_USERREF_SOLAR).Points[0].y;

                result.Graphics.Add(convertListToGraphic<GraphDoughnut>(graphAutarky, AppResources.AutarkyGraphAutarkyTitle, AutarkyColorModel, value));
            }

            var graphSelfConsumption = datas.FindAll(data => data.UserRef.StartsWith(SELF_CONSUMPTION_USERREF_START));

            if (graphSelfConsumption?.Count > 0)
            {

                // Same rule for self-consumption: the group must contain
                // "self-solar-in-consumption", whose first point gives the title value.
                var value = graphSelfConsumption.First(p => p.UserRef == SELF_CONSUMPTION_USERREF_SOLAR).Points[0].y;

                result.Graphics.Add(convertListToGraphic<GraphDoughnut>(graphSelfConsumption, AppResources.AutarkyGraphSelfConsomptionTitle, SelfConsumptionColorModel, value));
            }

            var graphSolarCoverage = datas.FindAll(data => data.UserRef.StartsWith(SOLAR_COVERAGE_USERREF_START));

            if (graphSolarCoverage?.Count > 0)
            {
                // Solar coverage has no dedicated title entry; the title value comes from
                // whichever entry is first in the group.
                var autarky = convertListToGraphic<GraphDoughnutSolarCoverage>(graphSolarCoverage, AppResources.AutarkyGraphSolarCoverageTitle, SolarCoverageColorModel, graphSolarCoverage.First().Points[0].y);

                autarky.ValueInTitle = autarky.Parts[0].Value;
                // A filler part completes the ring to 100: a first part of 72.5 adds 27.5, while
                // 100 or more adds 0, so the filler is never negative. The filler has no title.
                autarky.Parts.Add(new GraphPart() { Value = (autarky.Parts[0].Value < 100 ? 100 - autarky.Parts[0].Value : 0) });

                result.Graphics.Add(autarky);
            }

            var infos = apiDatas.FindAll(data => data.Type == INFO_TYPE);

            var fromDate = infos.Find(data => data.UserRef == FROM_DATE_USERREF);
            var toDate = infos.Find(data => data.UserRef == TO_DATE_USERREF);
            var numberOfDays = infos.Find(data => data.UserRef == NUMBER_OF_DAYS_USERREF);
            var missingDays = infos.Find(data => data.UserRef == MISSING_DAYS_USERREF);

            // The date block is added only when all four entries exist; dates come from the x of
            // the first point, day counts from its y.
            if (fromDate != null && toDate != null && numberOfDays != null && missingDays != null)
            {
                result.Informations.Add(
                    new AutarkyDateInfo()
                    {
                        Title = "AutarkyInfoDates",
                        Dates = new DateRange() { FromDate = fromDate.Points[0].x, ToDate = toDate.Points[0].x },
                        TotalDays = numberOfDays.Points[0].y,
                        MissingDays = missingDays.Points[0].y,
                        IsVisible = true
                    }
                );
            }
            
            // Every other info entry becomes its own item; the four date entries are skipped
            // because their UserRefs end in "-date" or "-days", as would any other entry with
            // those endings.
            infos
                .FindAll(data => !data.UserRef.EndsWith(DATE_INFO_USERREF_END) &&
                    !data.UserRef.EndsWith(DAYS_INFO_USERREF_END))
                .ForEach(data =>
                    result.Informations.Add(
                        new AutarkyInfo()
                        {
                            Title = data.UserRef, Value = data.Points[0].y, Unit = data.Unit, IsVisible = data.Visible
                        })
                );

            return result;
        }

        static T convertListToGraphic<T>(List<GraphAutarky> graphicData, string graphicTitle, ChartColorModel chartColorModel, double? valueInTitle = null) where T : GraphDoughnut
        {
            // Activator needs a public parameterless constructor on T; Parts is replaced below, so
            // any parts that constructor sets are discarded.
            var autarky = (T)Activator.CreateInstance(typeof(T));
            autarky.Title = graphicTitle;
            autarky.ValueInTitle = valueInTitle;
            autarky.Parts = new List<GraphPart>();
            autarky.Colors = chartColorModel;

            // Parts follow input order and use the raw UserRef as title.
            graphicData.ForEach(data => autarky.Parts.Add(new GraphPart()
            {
                Title = data.UserRef,
                Value = data.Points[0].y
            }));

            return autarky;
        }
    }
}
