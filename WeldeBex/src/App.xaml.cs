/*
 * Sets up the application and reacts to its lifecycle. The constructor applies any stored culture,
 * shows the launch screen and reads both API roots from environment variables, with fixed
 * fallbacks. Start and resume both check the API service and reset the graph date window to the
 * last seven days. Resume also reloads availability dates and, when a user hash is stored,
 * re-fetches installations and rebuilds the flyout menu.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using WeldeBex.Utils;
using WeldeBex.Menu;
using WeldeBex.Storage;
using WeldeBex.REST;
using WeldeBex.Models;
using System.Net;
using System.Globalization;

namespace WeldeBex
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class App : Application
    {
        /// <summary>
        /// Set false by the constructor and OnResume, and true by OnSleep.
        /// </summary>
        public bool IsAppAsleep { get; private set; }
        public static string APIRoot { get; private set; }
        public static string APIv2Root { get; private set; }

        public App()
        {
            Syncfusion.Licensing.SyncfusionLicenseProvider.RegisterLicense("YOUR_SYNCFUSION_LICENSE_KEY");
            // The language picked on the login page outlives the app.
            string localization = Storage.Storage.CurrentLocalization();
            // An empty stored value keeps the device culture. Otherwise both default cultures are
            // set before InitializeComponent and the first page are built.
            if (localization.Length > 0)
                CultureInfo.DefaultThreadCurrentCulture = CultureInfo.DefaultThreadCurrentUICulture = new CultureInfo(localization);
            InitializeComponent();
            MainPage = new NavigationPage(new Pages.LaunchScreen());
            IsAppAsleep = false;
            // `??` replaces only a missing variable, so a variable set to an empty string is kept
            // as an empty root.
            App.APIRoot = Environment.GetEnvironmentVariable("WELDEBEX_API_ROOT") ?? "https://api.portal.example/api/v1/";
            App.APIv2Root = Environment.GetEnvironmentVariable("WELDEBEX_APIV2_ROOT") ?? "https://portal-api2.example/api/v2.0.0";
        }

        protected override void OnStart()
        {
            ServiceCheck.checkAPIServiceStatus();
            VStorage.GraphsMaxDate = DateTime.Today;
            // For example, if today is the 10th, the window runs from the 3rd to the 10th.
            VStorage.GraphsMinDate = DateTime.Today.AddDays(-7);
        }

        protected override void OnSleep ()
        {
            IsAppAsleep = true;
        }

        protected override void OnResume ()
        {
            IsAppAsleep = false;
            ServiceCheck.checkAPIServiceStatus();
            VStorage.GraphsMaxDate = DateTime.Today;
            VStorage.GraphsMinDate = DateTime.Today.AddDays(-7);
            VStorage.GetAvailabilityDates();
            refreshDatas();
        }

        async void refreshDatas()
        {
            var lastHash = await Storage.Storage.UserHashAsync();
            var password = await Storage.Storage.PasswordHashAsync();
            if (lastHash != null && lastHash.Length > 0)
            {
                // Not awaited, so the menu below is rebuilt before the installations are stored.
                GetInstallations(lastHash, password);
                //Updating and resetting the Menu to be sure Grid visualization menu is not visible anymore
                Menu.MenuPage master = new Menu.MenuPage { Title = "Menu" };
                var menuPage = Application.Current.MainPage as FlyoutPage;
                // While a NavigationPage such as the launch or login screen is the root, the cast
                // yields null and nothing is replaced.
                if (menuPage != null)
                {
                    menuPage.Flyout = master;
                    if ((menuPage.Detail as NavigationPage)?.CurrentPage is DashboardPage dashboardPage)
                    {
                        dashboardPage.IsValid = false;
                    }
                }
            }
        }

        async void GetInstallations(string user, string password)
        {
            RestInstallation restI = new RestInstallation();
            (var state, var installationsList) = await restI.GetInstallations(user, password);
            // On any other status the previously stored installations stay unchanged.
            if(state == HttpStatusCode.OK)
			{
                Storage.Storage.StoreInstallations(installationsList);
			}

        }

        public void InvalidateUI()
        {
            Page rootPage;
            // From the login page the app restarts at the launch screen; from anywhere else it
            // goes straight to the dashboard.
            if ((Application.Current.MainPage as NavigationPage)?.CurrentPage is LoginPage)
            {
                rootPage = new NavigationPage(new Pages.LaunchScreen());
            }
            else {
                rootPage = new FlyoutPage
                {
                    Flyout = new MenuPage { Title = "Menu" },
                    Detail = new NavigationPage(new DashboardPage()),
                    FlyoutLayoutBehavior = FlyoutLayoutBehavior.Popover
                };
            }
            MainPage = rootPage;
        }
    }
}
