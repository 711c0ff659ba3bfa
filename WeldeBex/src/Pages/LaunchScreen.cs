/*
 * Chooses the app's first page when the launch screen appears. With no stored user hash or no
 * saved installations, it shows the login page inside a navigation stack. Otherwise it installs a
 * popover flyout menu over the dashboard and then calls VStorage.GetAvailabilityDates.
 */
using WeldeBex.Menu;
using WeldeBex.Models;
using WeldeBex.Storage;
using Xamarin.Forms;

namespace WeldeBex.Pages
{
    public partial class LaunchScreen : ContentPage
    {
        public LaunchScreen()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The async method is not awaited, so OnAppearing returns before MainPage is replaced.
        /// </summary>
        protected override void OnAppearing() => GoToFirstPageAsync();

        private async void GoToFirstPageAsync()
        {
            string hash = await Storage.Storage.UserHashAsync();
            System.Collections.Generic.List<Installation> installations = Storage.Storage.Installations();
            if (hash == null || hash.Length == 0 || installations.Count == 0)
            {
                Application.Current.MainPage = new NavigationPage(new LoginPage());
            }
            else
            {
                Application.Current.MainPage = new FlyoutPage
                {
                    Flyout = new MenuPage { Title = "Menu" },
                    Detail = new NavigationPage(new DashboardPage()),
                    FlyoutLayoutBehavior = FlyoutLayoutBehavior.Popover
                };
                // Runs only on the signed-in branch, after the flyout is already shown.
                VStorage.GetAvailabilityDates();
            }
        }
    }
}
