/*
 * Login screen that lets the user choose a UI language, checks and hashes the typed credentials,
 * and asks the REST layer for the user's installations. On an OK response it stores them and
 * replaces the app's main page with a flyout menu over the dashboard. The constructor builds two
 * lookups: display names by short code, and culture names by display name. A combo box selection
 * maps back through the second lookup to store and apply a culture, then the App rebuilds its UI.
 * The demo button fills both entries and reuses the login handler.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Net;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Newtonsoft.Json;
using WeldeBex.REST;
using WeldeBex.Models;
using WeldeBex.Utils;
using WeldeBex.Storage;
using WeldeBex.il8n;
using WeldeBex.Resources;
using WeldeBex.Pages;
using Syncfusion.XForms.ComboBox;

namespace WeldeBex
{
    [DesignTimeVisible(true)]
    public partial class LoginPage : ContentPage
    {
        /// <summary>
        /// Maps each display name to the culture name that is stored and applied, e.g. "Deutsch" to
        /// "de-DE"; the placeholder has no entry here.
        /// </summary>
        Dictionary<string, string> localize;
        /// <summary>
        /// Short code to display name; "***" holds the localized placeholder text, which is listed
        /// first in the combo box.
        /// </summary>
        Dictionary<string, string> lang;
        /// <summary>
        /// Display name of the language currently in use, so a selection that repeats it does
        /// nothing.
        /// </summary>
        string currentSelectedValue = "";
        public LoginPage()
        {
            InitializeComponent();

            NavigationPage.SetHasNavigationBar(this, false);
            string currentLocalize = Storage.Storage.CurrentLocalization();
            // An empty stored value means no language was saved yet, so the device culture from
            // the platform ILocalize service is used instead.
            if (currentLocalize == "")
            {
                currentLocalize = DependencyService.Get<ILocalize>().GetCurrentCultureInfo().ToString();
            }

            // Localization
            lang = new Dictionary<string, string>();
            lang.Add("***", AppResources.MenuLanguagePlaceholder);
            lang.Add("FR", "Français");
            lang.Add("EN", "English");
            lang.Add("DE", "Deutsch");
            lang.Add("SP", "Español");

            localize = new Dictionary<string, string>();
            localize.Add(lang["FR"], "fr-CH");
            localize.Add(lang["EN"], "en-US");
            localize.Add(lang["DE"], "de-DE");
            localize.Add(lang["SP"], "es-ES");


            List<string> langList = new List<string>();

            langList.Add(lang["***"]);
            langList.Add(lang["FR"]);
            langList.Add(lang["EN"]);
            langList.Add(lang["DE"]);
            langList.Add(lang["SP"]);

            cbLangage.ComboBoxSource = langList;

            // Set default language
            string storedKey = localize.Where(x => x.Value == currentLocalize).FirstOrDefault().Key;
            currentSelectedValue = storedKey;
            // The key comes from a reverse lookup on culture name, so an unmatched culture such as
            // a device "fr-FR" (only "fr-CH" is listed) gives a null key, IndexOf returns -1, and
            // -1 is assigned to SelectedIndex.
            int index = langList.IndexOf(storedKey);
            cbLangage.SelectedIndex = index;
        }

        /// <summary>
        /// Also called directly by the demo button with null sender and args, which this handler
        /// never reads.
        /// </summary>
        private async void OnLoginButtonClicked(object sender, EventArgs e)
        {
            // We check network connectivity. Usefull in order to make error manegement.
            if (!Utils.Network.HasConnectivity())
            {
                await DisplayAlert(AppResources.GlobalNoNetworkTitle, AppResources.GlobalNoNetworkMessage, "Ok");
                return;
            }

            // The username is lowercased before hashing, so its hash does not depend on letter
            // case.
            string username = entryUser.Text.ToLower();
            string password = entryPassword.Text;

            // IsBusy is set before validation and reset at the end whether or not validation
            // passed.
            IsBusy = true;


            if (CheckValidEntries(username, password))
            {
                this.ActivityIndicator.IsVisible = true;
                this.ActivityIndicator.IsRunning = true;

                // We make the password unreadable
                string hashedEmail = Encryption.ComputeSha256(username);
                string hashedPassword = Encryption.ComputeMD5(password);

                // We store the encrypted credentials.
                Storage.Storage.SetHashedCredentialsAsync(hashedEmail, hashedPassword);

                // We try to connect with those credentials
                // We make a GET to get all the related intallation
                var restInstallation = new RestInstallation();
                // The result pairs a status code with the installation list; only OK counts as
                // success, and any other code goes to the failure branch.
                var loginResult = await restInstallation.GetInstallations(hashedEmail, hashedPassword);

                HttpStatusCode responseCode = loginResult.Item1;
                List<Installation> installationList = loginResult.Item2;

                // Login success
                if (responseCode == HttpStatusCode.OK)
                {
                    // We store every installation
                    Storage.Storage.StoreInstallations(installationList);

                    // Switch to the flyout menu.
                    Application.Current.MainPage = new FlyoutPage
                    {
                        Flyout = new Menu.MenuPage { Title = "Menu" },
                        Detail = new NavigationPage(new DashboardPage()),
                        FlyoutLayoutBehavior = FlyoutLayoutBehavior.Popover
                    };
                }
                else // If login failure
                {
                    // We remove the stored credentials.
                    Storage.Storage.RemovePreferences();
                    await DisplayAlert(AppResources.LoginConnexionErrorTitle, AppResources.LoginConnexionErrorMessage, "Ok");
                }
                // The indicator is reset after both outcomes; on success the main page has already
                // been replaced.
                this.ActivityIndicator.IsVisible = false;
                this.ActivityIndicator.IsRunning = false;
            }
            IsBusy = false;
        }

        //Check entries are empty or not
        bool CheckValidEntries(string user, string password)
        {
            bool result = true;
            // The username is checked first, so when both are empty only the username alert is
            // shown.
            if (string.IsNullOrEmpty(user))
            {
                // DisplayAlert is not awaited, so false is returned while the alert is still open.
                DisplayAlert("Alert", "Please enter username", "ok");
                result = false;
            }
            else if (string.IsNullOrEmpty(password))
            {
                DisplayAlert("Alert", "Please enter password", "ok");
                result = false;
            }
            return result;
        }


        void EntryLogin_TextChanged(System.Object sender, TextChangedEventArgs e)
        {
            // Disables the button until both fields have text, the same emptiness rule
            // CheckValidEntries applies.
            if (string.IsNullOrEmpty(entryUser.Text) || string.IsNullOrEmpty(entryPassword.Text))
                buttonLogin.IsEnabled = false;
            else
                buttonLogin.IsEnabled = true;
        }

        void WebsiteTapped(object sender, EventArgs e)
        {
            var browserPage = new InAppBrowserXaml("https://portal.solarvendor.example", AppResources.LoginWebsiteLinkLabel);
            Navigation.PushAsync(browserPage);
        }

        void PolicyTapped(object sender, EventArgs e)
        {

            var browserPage = new InAppBrowserXaml("https://portal.solarvendor.example/User/Legals", AppResources.ConfidentialityLinkText);
            Navigation.PushAsync(browserPage);
        }

        private void OnButtonTryDemoClicked(object sender, EventArgs e)
        {
            entryUser.Text = "demo-portal@solarvendor.example";
            entryPassword.Text = "DemoPassword";
            // The handler is async void, so this call returns at its first await and the demo
            // login carries on in the background.
            OnLoginButtonClicked(null, null);
        }

        private void OnChangeCbLangage(object sender, Syncfusion.XForms.ComboBox.SelectionChangedEventArgs e)
        {
            string selectedValue = e.Value.ToString();

            // Skips repeats of the current language, the placeholder row and an empty value.
            if (selectedValue == currentSelectedValue || selectedValue == AppResources.MenuLanguagePlaceholder || selectedValue == String.Empty)
            {
                return;
            }
            
            // The indexer throws KeyNotFoundException for any value outside the four names; e.g.
            // "English" gives "en-US".
            CultureInfo ci = new CultureInfo(localize[selectedValue]);
            Storage.Storage.StoreLocalization(ci.ToString());
            CultureInfo.DefaultThreadCurrentCulture = ci;
            CultureInfo.DefaultThreadCurrentUICulture = ci;
            // Updated before the UI rebuild, so later repeated selections of this language are
            // ignored.
            currentSelectedValue = selectedValue;
            GoToFirstPage();
        }

        private void GoToFirstPage()
        {
            // Update ui langage
            ((App)Application.Current).InvalidateUI();
        }


        protected override bool OnBackButtonPressed()
        {
            // The ?. skips the call when no ICloseApplication is registered, and returning true
            // still marks the back press as handled, so no page is popped.
            DependencyService.Get<ICloseApplication>()?.closeApplication();
            return true;
        }
    }
}
