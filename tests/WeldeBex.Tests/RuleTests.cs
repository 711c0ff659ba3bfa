/*
 * Checks the view rules of the app in this process: how Flow lays out and animates its dots, its
 * opacity converter, the battery image bands, power text and the conversion of autarky series into
 * doughnuts and info rows. One App is built on first use and shared by every test, together with
 * Application.Current. Image checks map a returned ImageSource back to its embedded resource name
 * by comparing bytes. Animation checks poll CurrentActive within time limits.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using WeldeBex.Models;
using WeldeBex.Utils;
using Xamarin.Forms;
using Xunit;

namespace WeldeBex.Tests
{
    /// <summary>
    /// The rules the views rest on, run in this process on the platform stand-in.
    /// </summary>
    public class RuleTests
    {
        /// <summary>
        /// XDG_DATA_HOME is set before Forms.Init and new App, so the per-user data folder that
        /// .NET resolves from it on Unix is a new empty folder. Lazy makes this run once per
        /// process.
        /// </summary>
        static readonly Lazy<App> app = new Lazy<App>(() =>
        {
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", Phone.NewFolder());
            Forms.Init(null, null);
            return new App();
        });

        /// <summary>
        /// Reading app.Value in the constructor, which xUnit runs before each test, makes sure the
        /// one-time setup has run before any test body uses Application.Current.
        /// </summary>
        public RuleTests() => _ = app.Value;

        /// <summary>
        /// Reads the whole image stream and returns the name of the one embedded resource with the
        /// same bytes, without the drawable prefix. Single throws if no resource matches, or if two
        /// resources have identical content.
        /// </summary>
        static string ResourceOf(ImageSource source)
        {
            var bytes = new MemoryStream();
            ((IStreamImageSource)source).GetStreamAsync().Result.CopyTo(bytes);
            var assembly = typeof(App).Assembly;
            return assembly.GetManifestResourceNames().Single(name =>
            {
                var resource = new MemoryStream();
                assembly.GetManifestResourceStream(name).CopyTo(resource);
                return resource.ToArray().SequenceEqual(bytes.ToArray());
            }).Replace("WeldeBex.Resources.Drawable.", "");
        }

        /// <summary>
        /// Layout bounds of the children in child order, which is the order the orientation checks
        /// compare.
        /// </summary>
        static List<Rectangle> Dots(Flow flow) => flow.Children.Select(AbsoluteLayout.GetLayoutBounds).ToList();

        /// <summary>
        /// Waits up to two seconds for CurrentActive to change, then returns whatever it holds, so
        /// a timeout returns the start value instead of failing. Equals is used rather than !=
        /// because NaN.Equals(NaN) is true, so a NaN that stays NaN counts as no change.
        /// </summary>
        static double NextActive(Flow flow)
        {
            var start = flow.CurrentActive;
            SpinWait.SpinUntil(() => !flow.CurrentActive.Equals(start), 2000);
            return flow.CurrentActive;
        }

        /// <summary>
        /// After a first half-second pause, reports whether CurrentActive changes over a second
        /// half second. This tells a running animation from a stopped one.
        /// </summary>
        static bool MovesAgain(Flow flow)
        {
            Thread.Sleep(500);
            var active = flow.CurrentActive;
            Thread.Sleep(500);
            return !flow.CurrentActive.Equals(active);
        }

        [Fact]
        public void FlowPlacesItsDotsAlongItsOrientationAndMovesThemWithTheSign()
        {
            var right = new Flow { FlowOrientation = FlowOrientation.Right };
            right.Layout(new Rectangle(0, 0, 120, 20));
            // The counts expected here fit one dot per 10 units of path: a 120-wide row gives 12,
            // and the 60 by 80 box, whose diagonal is 100, gives 10.
            Assert.Equal(12, Dots(right).Count);
            Assert.All(Dots(right), dot => Assert.Equal(0, dot.Y));
            Assert.True(Dots(right).Select(dot => dot.X).SequenceEqual(Dots(right).Select(dot => dot.X).OrderBy(x => x)));

            var topLeft = new Flow { FlowOrientation = FlowOrientation.TopLeft };
            topLeft.Layout(new Rectangle(0, 0, 60, 80));
            Assert.Equal(10, Dots(topLeft).Count);
            // TopLeft runs from the bottom right toward the top left, so the first dot lies right
            // of and below the last.
            Assert.True(Dots(topLeft).First().X > Dots(topLeft).Last().X && Dots(topLeft).First().Y > Dots(topLeft).Last().Y);

            // A positive value moves the active dot one way and a negative one the other, with
            // first observed steps of 1 and -1.
            right.FlowValue = 2;
            Assert.Equal(1, NextActive(right));
            right.FlowValue = -2;
            Assert.Equal(-1, NextActive(right));
            // Zero sets the active index to -5 at once, and the half-second wait checks that it
            // stays there.
            right.FlowValue = 0;
            Assert.Equal(-5, right.CurrentActive);
            Thread.Sleep(500);
            Assert.Equal(-5, right.CurrentActive);
            // NaN passes straight through to CurrentActive, and the opacity converter below turns
            // NaN into 0.
            right.FlowValue = float.NaN;
            Assert.True(double.IsNaN(right.CurrentActive));

            // Movement depends on being shown: the flow stops when removed from its parent,
            // resumes when added back, and stops again once its page is no longer the main page.
            var shown = new Flow { FlowValue = 2 };
            var host = new StackLayout { Children = { shown } };
            Application.Current.MainPage = new ContentPage { Content = host };
            NextActive(shown);
            host.Children.Remove(shown);
            Assert.False(MovesAgain(shown));
            host.Children.Add(shown);
            Assert.True(MovesAgain(shown));
            Application.Current.MainPage = new ContentPage();
            Assert.False(MovesAgain(shown));

            var opacity = new FlowOpacityConverter();
            // The value is the active index and the parameter is the dot index. The active dot is
            // fully opaque, a dot one step away gets 0.7, a distant one gets MinOpacity, and NaN
            // gives 0.
            Assert.Equal(1d, opacity.Convert(3d, typeof(double), 3, null));
            Assert.Equal(0.7, (double)opacity.Convert(3d, typeof(double), 4, null), 6);
            Assert.Equal(FlowOpacityConverter.MinOpacity, opacity.Convert(-5d, typeof(double), 1, null));
            Assert.Equal(0d, opacity.Convert(double.NaN, typeof(double), 1, null));
        }

        /// <summary>
        /// The band comes from rounding to the nearest ten, with halves going up: 14.9 gives 10, 15
        /// gives 20, 94.9 gives 90 and 95 gives 100. 120 is capped at 100. Without a battery status
        /// processor, or with a NaN charge, the no-processor image is chosen whatever the value.
        /// </summary>
        [Theory]
        [InlineData(50f, false, "battery_no_bsp.png")]
        [InlineData(float.NaN, true, "battery_no_bsp.png")]
        [InlineData(0.5f, true, "battery_00.png")]
        [InlineData(14.9f, true, "battery_10.png")]
        [InlineData(15f, true, "battery_20.png")]
        [InlineData(94.9f, true, "battery_90.png")]
        [InlineData(95f, true, "battery_100.png")]
        [InlineData(120f, true, "battery_100.png")]
        public void BatteryImageFollowsTheStateOfChargeInTenPointBands(float soc, bool hasBatteryStatusProcessor, string image)
        {
            Assert.Equal(image, ResourceOf(BatteryInfos.GetBatteryImageSource(soc, hasBatteryStatusProcessor)));
        }

        [Fact]
        public void PowerFlowValueShowsOneDecimalAndItsUnit()
        {
            // The value is rounded to one decimal, so 2.46 becomes 2.5, using the culture's
            // decimal separator. NaN shows dashes before the unit, and with neither value nor unit
            // only the dashes remain.
            var converter = new PowerFlowValueToStringConverter();
            Assert.Equal("2.5 kW", converter.Convert(new object[] { 2.46f, "kW" }, typeof(string), null, CultureInfo.InvariantCulture));
            Assert.Equal("2,5 kW", converter.Convert(new object[] { 2.46f, "kW" }, typeof(string), null, CultureInfo.GetCultureInfo("de-DE")));
            Assert.Equal("-- kW", converter.Convert(new object[] { float.NaN, "kW" }, typeof(string), null, CultureInfo.InvariantCulture));
            Assert.Equal("--", converter.Convert(new object[] { null, null }, typeof(string), null, CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// Builds one visible series with a single point whose y holds the value under test, in
        /// percent unless another unit is given.
        /// </summary>
        static GraphAutarky Series(string type, string userRef, float y, string unit = "%") => new GraphAutarky
        {
            Type = type,
            UserRef = userRef,
            Unit = unit,
            Visible = true,
            Points = new List<GraphPoint> { new GraphPoint { x = new DateTime(2026, 3, 1), y = y } }
        };

        [Fact]
        public void AutarkySeriesBecomeDoughnutsAndInfoRows()
        {
            var data = AutarkyApiToDataConverter.convertGraphAutarkyToAutarkyData(new List<GraphAutarky>
            {
                Series("pie", "autarky-grid", 25), Series("pie", "autarky-solar", 75),
                Series("pie", "self-solar-in-consumption", 60), Series("pie", "self-solar-in-grid", 40),
                Series("pie", "solar-coverage", 73),
                Series("info", "from-date", 0), Series("info", "to-date", 0), Series("info", "number-of-days", 31), Series("info", "missing-days", 2),
                Series("info", "total-production", 12.5f, "kWh"),
            });

            // The first two titles show the autarky-solar share, 75, and the
            // self-solar-in-consumption share, 60, each with one decimal.
            Assert.Equal(new[] { "Self-sufficiency: 75.0%", "Self-consumption: 60.0%" }, data.Graphics.Take(2).Select(graphic => graphic.FormattedTitle));
            Assert.Equal(new[] { "autarky-grid", "autarky-solar" }, data.Graphics[0].Parts.Select(part => part.Title));
            var coverage = (GraphDoughnutSolarCoverage)data.Graphics[2];
            // Solar coverage gets a second part for the remainder, 100 minus 73 giving 27.
            // Rounding to three places absorbs float error.
            Assert.Equal(new[] { 73d, 27d }, coverage.Parts.Select(part => Math.Round(part.Value, 3)));
            Assert.Equal("Solar coverage : 73.0%", coverage.FormattedTitle);
            Assert.Null(coverage.Parts[1].Title);
            // The four date and day-count series fold into one AutarkyInfoDates row.
            // total-production keeps its userRef as its title and prints value and unit.
            Assert.Equal(new[] { "AutarkyInfoDates", "total-production" }, data.Informations.Select(info => info.Title));
            Assert.Equal("12.5 kWh", data.Informations[1].ToString());

            var overProduction = AutarkyApiToDataConverter.convertGraphAutarkyToAutarkyData(new List<GraphAutarky>
            {
                Series("pie", "solar-coverage", 120), Series("info", "from-date", 0), Series("info", "number-of-days", 3)
            });
            // Coverage above 100 clamps the remainder to 0 rather than going negative, and
            // switches to the over-production title. With only from-date and number-of-days given,
            // no info row is produced.
            Assert.Equal(0, overProduction.Graphics[0].Parts[1].Value);
            Assert.Equal("Solar coverage. You produce more than you consume", ((GraphDoughnutSolarCoverage)overProduction.Graphics[0]).FormattedTitle);
            Assert.Empty(overProduction.Informations);
        }
    }
}
