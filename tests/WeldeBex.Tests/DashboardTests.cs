using System;
using System.Globalization;
using System.Text.Json;
using Xunit;

namespace WeldeBex.Tests
{
    public class DashboardTests
    {
        static readonly CultureInfo English = CultureInfo.GetCultureInfo("en-US");

        /// <summary>
        /// Gives the local date offset days from today as yyyy-MM-dd, so Day(-5) is five days ago
        /// and Day(1) is tomorrow.
        /// </summary>
        static string Day(int offset) => DateTime.Today.AddDays(offset).ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);

        /// <summary>
        /// The flow shows magnitudes only, with one decimal in en-US format: -2.46 becomes "2.5".
        /// </summary>
        static string Text(JsonElement value) => Math.Abs(value.GetSingle()).ToString("0.0", English);

        [Fact]
        public void SynopticShowsPowerFlowBatteryAndDailyEnergy()
        {
            using var portal = Portal.Start();
            using var phone = new Phone(portal, Phone.NewFolder());
            var page = phone.LogIn(Phone.DemoEmail, Phone.DemoPassword);
            // The portal's answer for installation 1001 with the demo login is the source of every
            // expected number below.
            var synoptic = portal.Get("installation/synoptic/1001", Phone.DemoEmail, Phone.DemoPassword);
            var power = synoptic.GetProperty("Power");
            var battery = synoptic.GetProperty("Battery");
            var energy = synoptic.GetProperty("Energy");

            var flow = phone.Screen("Last update: ");
            Assert.Contains("DashboardPage \"Demo Farmhouse\" > ContentPage \"Synoptic\"", page);
            Assert.Contains($"Label: \"{Text(power.GetProperty("Solar"))} kW\"", flow);
            Assert.Contains($"Label: \"{Text(power.GetProperty("Load"))} kW\"", flow);
            Assert.Contains($"Label: \"{Text(power.GetProperty("GridGenset"))} kW\"", flow);
            Assert.Contains("Dots: ", flow);

            // Each swipe moves the synoptic carousel one page on, first to the battery and then to
            // daily energy.
            phone.Do("swipe");
            var batteryPage = phone.Screen("labelSoc");
            Assert.Contains($"Label labelSoc: \"State of charge: {battery.GetProperty("Soc").GetSingle().ToString(English)} %\"", batteryPage);
            Assert.Contains($"Label labelVoltage: \"Voltage: {battery.GetProperty("Voltage").GetSingle().ToString(English)} V\"", batteryPage);

            phone.Do("swipe");
            var energyPage = phone.Screen("ColumnSeries");
            // Values are shown with at most three decimals and a point as separator, so 12.5
            // appears as 12.5, not 12.500.
            Assert.Contains($"Yesterday={energy.GetProperty("YesterdaySolar").GetSingle().ToString("0.###", CultureInfo.InvariantCulture)}, " +
                $"Today={energy.GetProperty("Solar").GetSingle().ToString("0.###", CultureInfo.InvariantCulture)}", energyPage);
        }

        [Fact]
        public void SynopticWithoutDataOrServiceShowsWhatIsMissing()
        {
            // String replacement turns each "available": true in the portal data into false, so
            // this installation has no service, battery or energy data.
            using var portal = Portal.Start(data => data.Replace("\"available\": true", "\"available\": false"));
            using var phone = new Phone(portal, Phone.NewFolder());
            phone.LogIn(Phone.OwnerEmail, Phone.OwnerPassword);
            phone.Screen("Service unavailable: ");
            phone.Do("swipe");
            var battery = phone.Screen("labelSoc");
            Assert.Contains("Label labelSoc: \"State of charge: --\"", battery);
            Assert.Contains("Image imageBattery: WeldeBex.Resources.Drawable.battery_no_bsp.png", battery);
            Assert.Contains("Label labelNoBSP: \"No battery information available for this installation.\"", battery);
            phone.Do("swipe");
            phone.Screen("No energy data available");
            phone.Do("tab Notifs");
            phone.Screen("No messages in the last 14 days");

            portal.Dispose();
            // The restarted portal takes the same port and rewrites its data file from the
            // unchanged data, so the app finds a working portal at its old address. Once this
            // portal is disposed, the next refresh fails again.
            using (Portal.Start(port: new Uri(portal.Url).Port))
            {
                phone.Do("tab Synoptic", "tap RefreshButton");
                phone.Screen("Last update: ");
            }
            phone.Do("tap RefreshButton");
            phone.Screen("Update failed: ");
        }

        [Fact]
        public void GraphsShowTheRangePickedInTheCalendar()
        {
            // Data dated four days back is moved to five days back, so the picker starts at
            // Day(-5) and Day(-4) is blacked out.
            using var portal = Portal.Start(data => data.Replace("\"day\": -4", "\"day\": -5"));
            var folder = Phone.NewFolder();
            using (var phone = new Phone(portal, folder))
            {
                phone.LogIn(Phone.DemoEmail, Phone.DemoPassword);
                // Leave ends the first device run. The second run on the same folder opens on the
                // dashboard without a login.
                phone.Leave();
            }
            using (var phone = new Phone(portal, folder))
            {
                phone.WaitFor("[page] FlyoutPage > DashboardPage");
                phone.Do("tab Graphs");
                phone.Screen("Self-sufficiency: ");
                phone.Do("tap ButtonCal");
                phone.WaitFor("[popup] ChooseDatePopup");
                // The picker spans the earliest data day to today, with tomorrow, Day(-2) and
                // Day(-4) blacked out.
                Assert.Contains($"Calendar DatePicker: {Day(-5)}..{Day(0)}, blackout [{Day(1)} {Day(-2)} {Day(-4)}]", phone.Screen("Calendar"));
                phone.Do($"range {Day(-4)} {Day(-3)}");
                // A range that starts on a blacked-out day is refused with an error, and the popup
                // stays open for the next pick.
                phone.WaitFor($"[error] {Day(-4)} cannot be picked");
                phone.Do($"range {Day(-5)} {Day(-3)}", "tap OK");
                phone.WaitFor("[popup closed]");

                var totals = portal.Get($"datalog/system-autarky/1001?from={Day(-5)}T00:00:00&to={Day(-3)}T23:59:59", Phone.DemoEmail, Phone.DemoPassword);
                // Day(-5) to Day(-3) is three days with Day(-4) missing. Own production must equal
                // the first point of the portal's autarky totals for that range.
                phone.Screen("3 days, 1 missing", $"Own production={totals[0].GetProperty("Points")[0].GetProperty("y").GetSingle().ToString("0.###", CultureInfo.InvariantCulture)}");

                phone.Do("tap powerProfileButton");
                // There are hourly points only for the two days with data: 2 × 24 = 48, from
                // Day(-5) 00:00 to Day(-3) 23:00. Battery SOC is drawn on the second axis.
                phone.Screen($"FastLineSeries \"Solar\" 48 points, x {Day(-5)} 00:00..{Day(-3)} 23:00", "\"Battery SOC\" 48 points", "second axis");

                phone.Do("tap energyBalanceButton");
                // There is one column per day with data, so two in all, and none for today.
                Assert.DoesNotContain(Day(0) + " 00:00", phone.Screen($"ColumnSeries \"Solar production\" 2 points, {Day(-5)} 00:00="));
            }
        }

        [Fact]
        public void MessagesListTheLastTwoWeeks()
        {
            using var portal = Portal.Start();
            using var phone = new Phone(portal, Phone.NewFolder());
            phone.LogIn(Phone.DemoEmail, Phone.DemoPassword);
            phone.Do("tab Notifs");
            var messages = phone.Screen("Row:");
            Assert.Contains("Row: \"14 - Battery voltage low, load reduced\"", messages);
            Assert.Contains("Row: \"20 - Battery fully charged\"", messages);
            // This message is in the portal data but must not appear in the list.
            Assert.DoesNotContain("Solar charger communication lost", messages);
            phone.Do("tap 14 - Battery voltage low, load reduced");
            // The alert repeats the message and gives its date, yesterday, in en-US M/d/yyyy
            // format.
            Assert.Contains("[alert] Message: 14 - Battery voltage low, load reduced  " + DateTime.Today.AddDays(-1).ToString("M/d/yyyy", English), phone.WaitFor("[alert]"));
        }
    }
}
