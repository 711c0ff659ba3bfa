/*
 * Keeps the side menu's installations from local storage in two lists: the full one and the one
 * shown after a search. Selecting an item stores its ID as current, marks it alone as selected,
 * raises OnMenuClose, closes a flyout main page and invalidates a shown dashboard. Refreshing
 * fetches installations with the stored credential hashes and, on OK, stores them and rebuilds
 * both lists, which drops any search filter. Logging out clears preferences and shows the login
 * page, while account deletion first asks for a typed confirmation.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Windows.Input;
using WeldeBex.REST;
using WeldeBex.Utils;
using Xamarin.CommunityToolkit.Extensions;
using Xamarin.CommunityToolkit.ObjectModel;
using Xamarin.Forms;

namespace WeldeBex.Menu
{
    /// <summary>
    /// Lists the stored installations, switches the current one and leaves the account.
    /// </summary>
    public class MenuViewModel : ObservableObject
    {
        public event EventHandler OnMenuClose;

        /// <summary>
        /// Every stored installation; ItemsMenu is this list or a filtered copy holding the same
        /// items, so IsSelected changes show in both.
        /// </summary>
        private List<InstallationItem> allItemsMenu;
        public List<InstallationItem> AllItemsMenu
        {
            get => allItemsMenu;
            set
            {
                allItemsMenu = value;
                OnPropertyChanged("AllItemsMenu");
            }
        }

        private List<InstallationItem> itemsMenu;
        public List<InstallationItem> ItemsMenu
        {
            get => itemsMenu;
            set
            {
                itemsMenu = value;
                OnPropertyChanged("ItemsMenu");
            }
        }

        private bool isRefreshing;
        public bool IsRefreshing
        {
            get => isRefreshing;
            set
            {
                isRefreshing = value;
                OnPropertyChanged("IsRefreshing");
            }
        }

        public string Version => typeof(MenuViewModel).Assembly.GetName().Version.ToString(3);

        public ICommand SearchCommand => new Command<string>(Search);
        public ICommand RefreshInstallationCommand => new Command(RefreshInstallations);
        public ICommand Disconnect => new Command(LogOut);
        public ICommand DeleteAccount => new Command(AskAccountDeletion);

        public MenuViewModel()
        {
            LoadItems();
        }

        private void LoadItems()
        {
            string currentID = Storage.Storage.CurrentInstallationID();
            // An item starts selected when its ID as a string equals the stored current ID, and
            // its command expects the item itself as parameter.
            AllItemsMenu = Storage.Storage.Installations().Select(installation => new InstallationItem
            {
                Installation = installation,
                IsSelected = installation.ID.ToString() == currentID,
                Command = new Command<InstallationItem>(SelectInstallation)
            }).ToList();
            ItemsMenu = AllItemsMenu;
        }

        // The search is not case sensitive, and an empty text shows every installation.
        private void Search(string text)
        {
            // For example, "sol" keeps an installation named "Solar Roof".
            ItemsMenu = string.IsNullOrEmpty(text) ? AllItemsMenu : AllItemsMenu.Where(item => item.Text.IndexOf(text, StringComparison.OrdinalIgnoreCase) >= 0).ToList();
        }

        private void SelectInstallation(InstallationItem selected)
        {
            Storage.Storage.SetCurrentInstallationID(selected.Installation.ID.ToString());
            // Items are compared by reference, so only the passed item stays selected.
            AllItemsMenu.ForEach(item => item.IsSelected = item == selected);
            OnMenuClose?.Invoke(this, EventArgs.Empty);

            if (Application.Current.MainPage is FlyoutPage flyoutPage)
            {
                flyoutPage.IsPresented = false;
                // Invalidating the shown dashboard reloads it for the new installation.
                if ((flyoutPage.Detail as NavigationPage)?.CurrentPage is DashboardPage dashboardPage)
                {
                    dashboardPage.IsValid = false;
                }
            }
        }

        private async void RefreshInstallations()
        {
            IsRefreshing = true;
            // Any status other than OK leaves storage and both lists as they were.
            var (state, installations) = await new RestInstallation().GetInstallations(await Storage.Storage.UserHashAsync(), await Storage.Storage.PasswordHashAsync());
            if (state == HttpStatusCode.OK)
            {
                Storage.Storage.StoreInstallations(installations);
                LoadItems();
            }
            // Reached after an OK or any other status alike, so the spinner stops either way.
            IsRefreshing = false;
        }

        private void LogOut()
        {
            Storage.Storage.RemovePreferences();
            Application.Current.MainPage = new NavigationPage(new LoginPage());
        }

        private async void AskAccountDeletion()
        {
            string answer = await Application.Current.MainPage.ShowPopupAsync(new UserDeletePopup());
            // Only the exact text "DELETE" goes on; any other answer, or none, cancels.
            if (answer != "DELETE")
            {
                return;
            }

            // The account is logged out locally only after the server answers OK.
            var (state, _) = await new API(App.APIRoot).Delete(await Storage.Storage.UserHashAsync(), await Storage.Storage.PasswordHashAsync(), "user");
            if (state == HttpStatusCode.OK)
            {
                LogOut();
            }
        }
    }
}
