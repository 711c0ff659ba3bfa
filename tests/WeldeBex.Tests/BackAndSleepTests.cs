using Xunit;

namespace WeldeBex.Tests
{
    public class BackAndSleepTests
    {
        [Fact]
        public void BackGoesHomeThenToTheFirstPageThenClosesTheApp()
        {
            using var portal = Portal.Start();
            using (var phone = new Phone(portal, Phone.NewFolder()))
            {
                phone.LogIn(Phone.DemoEmail, Phone.DemoPassword);
                phone.Do("swipe", "tab Infos", "back");
                phone.WaitFor("ContentPage \"Synoptic\"");
                // Back returns to the Synoptic tab, and the carousel is still on the page the
                // first swipe moved it to.
                Assert.Contains("Carousel carouselView: page 2", phone.Screen("Carousel"));
                phone.Do("back");
                phone.Screen("Carousel carouselView: page 1");
                phone.Do("back");
                // A third back on the first carousel page closes the app, and its process must
                // then end within the timeout.
                phone.WaitFor("[closed]");
                phone.WaitForExit();
            }
            using (var phone = new Phone(portal, Phone.NewFolder()))
            {
                phone.WaitFor("[page] LoginPage");
                phone.Do("back");
                phone.WaitFor("[closed]");
            }
        }

        [Fact]
        public void AsleepTheAppSendsNothingAndOnResumeItReloads()
        {
            using var portal = Portal.Start();
            using var phone = new Phone(portal, Phone.NewFolder());
            phone.LogIn(Phone.DemoEmail, Phone.DemoPassword);
            phone.Screen("Last update: ");
            // The refresh is tapped while the app is in the background, and it is expected to
            // fail.
            phone.Do("home", "tap RefreshButton");
            phone.Screen("Update failed: ");
            phone.Do("open");
            phone.Screen("Last update: ");

            portal.Dispose();
            phone.Do("tap RefreshButton");
            phone.Screen("Update failed: ");
            // A stopped portal only marks the update as failed. Shows checks just the lines
            // printed after the last screen dump.
            Assert.False(phone.Shows("[alert]"));
            phone.Do("airplane on", "tap RefreshButton");
            phone.WaitFor("[alert] No network");
        }
    }
}
