/*
 * Drives the flyout menu and the Infos carousel as the owner, whose account has several
 * installations, and compares what they show with the portal. The tests cover the installation,
 * installer and vendor pages with the links they open, searching and switching installations in
 * the menu, and logging out and deleting the account. In the last case, a second device run on the
 * same folder checks what was kept.
 */
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using Xunit;

namespace WeldeBex.Tests
{
    public class MenuAndInfoTests
    {
        [Fact]
        public void InfosShowInstallationInstallerAndVendor()
        {
            using var portal = Portal.Start();
            using var phone = new Phone(portal, Phone.NewFolder());
            phone.LogIn(Phone.OwnerEmail, Phone.OwnerPassword);
            phone.Do("menu", "tap Maison Sunny", "tab Infos");
            var picture = portal.Get("installation/pictures/2001", Phone.OwnerEmail, Phone.OwnerPassword).GetProperty("Pictures")[0].GetProperty("Data").GetString();
            // The screen dump names an image made from bytes as "#" plus the first eight hex
            // digits, in lower case, of the MD5 of those bytes. The portal's first picture is
            // therefore hashed the same way here.
            var hash = System.Convert.ToHexString(MD5.HashData(System.Convert.FromBase64String(picture))).Substring(0, 8).ToLowerInvariant();
            phone.Screen("Label titleLabel: \"Maison Sunny\"", "Label descriptionLabel: \"", "Image imgInstall: #" + hash);

            phone.Do("swipe");
            phone.Screen("Label label: \"Your installer\"", "Label Name: \"Helio Montage GmbH\"");
            phone.Do("tap PhoneNumber", "tap Email", "tap Website");
            // Each tapped contact goes to Launcher, which prints it as an [open] line instead of
            // opening another app.
            phone.WaitFor("[open] tel:+49 761 555 0199");
            phone.WaitFor("[open] mailto:info@helio-montage.example");
            phone.WaitFor("[open] https://helio-montage.example");

            phone.Do("swipe");
            phone.Screen("About the manufacturer");
            phone.Do("tap https://portal.vendor.example");
            phone.WaitFor("[open] https://portal.vendor.example");

            phone.Do("menu", "tap Garage roof");
            // This installation is expected to show the bundled logo instead of a picture from the
            // portal.
            phone.Screen("Label titleLabel: \"Garage roof\"", "Image imgInstall: WeldeBex.Resources.Drawable.logo_valvalix_square.png");
            phone.Do("swipe");
            // Its second carousel page is the vendor's, so no installer page is shown for this
            // installation.
            Assert.Contains("About the manufacturer", phone.Screen("Carousel: page 2"));
        }

        [Fact]
        public void MenuSearchesAndSwitchesInstallations()
        {
            using var portal = Portal.Start();
            using var phone = new Phone(portal, Phone.NewFolder());
            // LogIn returns the page line, which names the installation the dashboard opens on.
            Assert.Contains("\"New barn\"", phone.LogIn(Phone.OwnerEmail, Phone.OwnerPassword));
            phone.Do("menu");
            // The open installation's row carries the filled indicator and the others carry the
            // empty one. The menu also shows the app version.
            var menu = phone.Screen("Row: \"New barn\" WeldeBex.Resources.Drawable.all_indicator.png", "Label: \"v1.0.0\"");
            Assert.Contains("Row: \"Maison Sunny\" WeldeBex.Resources.Drawable.all_indicator_empty.png", menu);

            // Search ignores case: SUN finds Maison Sunny and hides Garage roof.
            phone.Do("type searchBar SUN");
            var found = phone.Screen("SearchBar searchBar: \"SUN\"");
            Assert.Contains("Row: \"Maison Sunny\"", found);
            Assert.DoesNotContain("Row: \"Garage roof\"", found);
            // Leaving the app and opening it again clears the search and lists Garage roof again.
            phone.Do("home", "open");
            phone.Screen("SearchBar searchBar: \"\"", "Row: \"Garage roof\"");

            phone.Do("tap Maison Sunny");
            phone.WaitFor("[page] FlyoutPage > DashboardPage \"Maison Sunny\" > ContentPage \"Synoptic\"");
            phone.Screen("Image: WeldeBex.Resources.Drawable.battery_");
            // After the switch, the refreshed menu marks Maison Sunny as open, and the search is
            // still empty.
            phone.Do("menu", "refresh");
            phone.Screen("Row: \"Maison Sunny\" WeldeBex.Resources.Drawable.all_indicator.png", "Row: \"Garage roof\"", "SearchBar searchBar: \"\"");
        }

        [Fact]
        public void MenuLogsOutAndDeletesTheAccount()
        {
            using var portal = Portal.Start();
            var folder = Phone.NewFolder();
            using (var phone = new Phone(portal, folder))
            {
                phone.LogIn(Phone.OwnerEmail, Phone.OwnerPassword);
                phone.Do("menu", "tap buttonDicon");
                // Logging out returns to the login page, and the next run on the same folder has
                // to log in again.
                phone.WaitFor("[page] LoginPage");
                phone.Leave();
            }
            using (var phone = new Phone(portal, folder))
            {
                phone.LogIn(Phone.OwnerEmail, Phone.OwnerPassword);
                phone.Do("menu", "tap buttonDeleteAccount");
                phone.WaitFor("[popup] UserDeletePopup");
                // No closes the popup and leaves the account and its installations in place.
                phone.Do("tap No");
                phone.WaitFor("[popup closed]");
                phone.Screen("Row: \"Maison Sunny\"");

                phone.Do("tap buttonDeleteAccount", "tap Yes");
                phone.WaitFor("[page] LoginPage");
                phone.Do("type entryUser " + Phone.OwnerEmail, "type entryPassword " + Phone.OwnerPassword, "tap buttonLogin");
                // Once the account is deleted, the portal refuses the same credentials.
                phone.WaitFor("[alert] Login failed");
            }
        }
    }
}
