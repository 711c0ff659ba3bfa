/*
 * Drives the app end to end through Phone against a Portal started for each test, reading pages,
 * alerts, web addresses and screen text from its output. A restart is a second Phone opened on the
 * same data folder after the first calls Leave, so what the first stored, such as the account or
 * language, must appear in the second. The text WaitFor returns is checked further where the
 * matched prefix alone does not settle the result.
 */
using Xunit;

namespace WeldeBex.Tests
{
    public class StartAndLoginTests
    {
        [Fact]
        public void StartShowsLoginThenTheStoredAccount()
        {
            using var portal = Portal.Start();
            var folder = Phone.NewFolder();
            using (var phone = new Phone(portal, folder))
            {
                phone.WaitFor("[page] LaunchScreen");
                phone.WaitFor("[page] LoginPage");
                phone.Do("tap ButtonTryDemo");
                phone.WaitFor("[page] FlyoutPage > DashboardPage \"Demo Farmhouse\"");
                phone.Leave();
            }
            // Same folder as before, so the stored demo login must open the dashboard right after
            // the launch screen. Waiting for any page line makes a login page there fail the
            // check.
            using (var phone = new Phone(portal, folder))
            {
                phone.WaitFor("[page] LaunchScreen");
                Assert.Contains("[page] FlyoutPage > DashboardPage", phone.WaitFor("[page] "));
            }
        }

        [Fact]
        public void LogInFetchesAndStoresTheInstallations()
        {
            using var portal = Portal.Start();
            using var phone = new Phone(portal, Phone.NewFolder());
            // The owner account has three installations, and after login the menu must list every
            // one of them.
            phone.LogIn(Phone.OwnerEmail, Phone.OwnerPassword);
            phone.Do("menu");
            phone.WaitFor("[page] FlyoutPage > MenuPage");
            var menu = phone.Screen("Row");
            Assert.Contains("Row: \"Maison Sunny\"", menu);
            Assert.Contains("Row: \"Garage roof\"", menu);
            Assert.Contains("Row: \"New barn\"", menu);
        }

        [Fact]
        public void LogInRefusesEmptyFieldsWrongPasswordAndNoNetwork()
        {
            using var portal = Portal.Start();
            var folder = Phone.NewFolder();
            using (var phone = new Phone(portal, folder))
            {
                phone.WaitFor("[page] LoginPage");
                phone.Do("type entryUser " + Phone.OwnerEmail);
                // The login button stays disabled while only the user field is filled.
                Assert.Contains("Button buttonLogin: \"Log in\" [disabled]", phone.Screen("entryUser: \"" + Phone.OwnerEmail));

                phone.Do("type entryPassword wrong", "tap buttonLogin");
                phone.WaitFor("[alert] Login failed");

                // With airplane mode on, the same tap must raise a network alert instead of a
                // login alert. The mode is switched off again before leaving.
                phone.Do("airplane on", "tap buttonLogin");
                phone.WaitFor("[alert] No network");
                phone.Do("airplane off");
                phone.Leave();
            }
            // A new phone on the same folder still opens the login page, so the failed attempts
            // stored no account.
            using (var phone = new Phone(portal, folder))
                phone.WaitFor("[page] LoginPage");
        }

        [Fact]
        public void TryDemoLogsInAsTheDemoAccount()
        {
            using var portal = Portal.Start();
            using var phone = new Phone(portal, Phone.NewFolder());
            phone.WaitFor("[page] LoginPage");
            phone.Do("tap ButtonTryDemo");
            phone.WaitFor("[page] FlyoutPage > DashboardPage \"Demo Farmhouse\"");
        }

        [Fact]
        public void PickedLanguageShowsNowAndAfterRestart()
        {
            using var portal = Portal.Start();
            var folder = Phone.NewFolder();
            using (var phone = new Phone(portal, folder))
            {
                phone.WaitFor("[page] LoginPage");
                // The picked language relabels the login page at once and must survive a restart.
                // The dashboard reached through the demo login afterwards must also be in German.
                phone.Do("pick cbLangage Deutsch");
                Assert.Contains("ComboBox cbLangage: \"Deutsch\"", phone.Screen("Anmelden"));
                phone.Leave();
            }
            using (var phone = new Phone(portal, folder))
            {
                Assert.Contains("Demo ausprobieren", phone.Screen("Anmelden"));
                phone.Do("tap ButtonTryDemo");
                phone.Screen("Letzte Aktualisierung");
            }
        }

        [Fact]
        public void LinksOpenTheInAppBrowserAndStepThroughItsHistory()
        {
            using var portal = Portal.Start();
            using var phone = new Phone(portal, Phone.NewFolder());
            phone.WaitFor("[page] LoginPage");
            phone.Do("tap ConfidentialityLinkText");
            phone.WaitFor("[web] https://portal.solarvendor.example/User/Legals");
            phone.WaitFor("[page] InAppBrowserXaml \"Privacy policy\"");
            // < and > step back and forward through the in-app browser's history, and back leaves
            // the browser for the login page.
            phone.Do("tap <");
            phone.WaitFor("[page] LoginPage");

            phone.Do("tap websiteLinkLabel");
            phone.WaitFor("[page] InAppBrowserXaml \"Manufacturer's website\"");
            phone.Do("browse https://portal.solarvendor.example/news", "tap <");
            phone.WaitFor("[web] https://portal.solarvendor.example/news");
            // After browsing to /news, < returns to the site root, and > then goes forward to
            // /news again.
            Assert.EndsWith("[web] https://portal.solarvendor.example", phone.WaitFor("[web]"));
            phone.Do("tap >");
            Assert.EndsWith("[web] https://portal.solarvendor.example/news", phone.WaitFor("[web]"));
            phone.Do("back");
            phone.WaitFor("[page] LoginPage");
        }
    }
}
