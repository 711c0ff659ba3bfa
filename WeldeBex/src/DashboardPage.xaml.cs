/*
 * Dashboard tab page that loads installation data in the background, shows how the last load went,
 * and reloads the other tab views only when they are needed. The constructor, the refresh button,
 * invalidation through IsValid and a two-minute timer all start ReloadData on a pool thread.
 * ReloadData fetches through VStorage and sends "data_updating" and "data_updated" messages around
 * the fetch. Each UI change is posted to the main thread. Each tab view has a flag that is cleared
 * on every reload and set once that tab loads, so a tab loads at most once per reload cycle.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using WeldeBex.Models;
using WeldeBex.Resources;
using WeldeBex.Storage;
using WeldeBex.Utils;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.Xaml;
using static Xamarin.Forms.PlatformConfiguration.AndroidSpecific.TabbedPage;

namespace WeldeBex
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DashboardPage : Custom.CustomTabbedPage
    {
        /// <summary>
        /// Last size seen by OnSizeAllocated on Android.
        /// </summary>
        private double width;
        private double height;
        private bool isValid;
        /// <summary>
        /// Set while the no-network alert is open, so further "alert_network" messages are ignored
        /// until it closes.
        /// </summary>
        private bool isShowingAlert;
        /// <summary>
        /// True once the graphs tab has loaded since the last flag clear.
        /// </summary>
        private bool isGraphViewReloaded;
        private bool isNotifViewReloaded;
        private bool isInfoViewReloaded;
        /// <summary>
        /// Created by the first ReloadData to finish and null until then.
        /// </summary>
        private StoppableTimer stoppableTimer;

        private bool _hasError;
        /// <summary>
        /// Raises a change for ShowMessageBar, because that property is derived from this flag.
        /// </summary>
        private bool hasError
        {
            get => _hasError;
            set { _hasError = value; OnPropertyChanged("ShowMessageBar"); }
        }

        private bool _isLandscape;
        private bool isLandscape
        {
            get => _isLandscape;
            set { _isLandscape = value; OnPropertyChanged("ShowMessageBar"); }
        }

        /// <summary>
        /// Hidden only in landscape with no error, so a failed reload still shows the bar in
        /// landscape.
        /// </summary>
        public bool ShowMessageBar => hasError || !isLandscape;

        public bool IsValid
        {
            get { return isValid; }

            // Setting it to false invalidates and starts a background reload, even while a reload
            // is running; setting it to true just marks it valid.
            set
            {
                IsBusy = value;
                isValid = value;

                if (!value)
                {
                    Task.Run(() => ReloadData());
                }

                UpdateInstallationTitle();
            }
        }

        /// <summary>
        /// Runs the reload off the UI thread, so the handler returns while the fetch is still
        /// awaited.
        /// </summary>
        void ButtonRefreshPressed(object sender, EventArgs e)
        {
            Task.Run(() => ReloadData());
        }

        public DashboardPage()
        {
            InitializeComponent();

            isInfoViewReloaded = false;
            isGraphViewReloaded = false;
            isNotifViewReloaded = false;

            // Android swipe paging is disabled, so tabs change only through the tab bar.
            On<Android>().SetIsSwipePagingEnabled(false);

            Task.Run(() => ReloadData());
        }

        /// <summary>
        /// Posted to the main thread because ReloadData calls this from a pool thread. The refresh
        /// button is disabled for as long as the spinner shows.
        /// </summary>
        private void SetActivityIndicatorVisible(bool aVisible)
        {
            Device.BeginInvokeOnMainThread(() =>
            {
                Spinner.IsVisible = aVisible;
                Spinner.IsRunning = aVisible;
                SpinnerBackground.IsVisible = aVisible;
                RefreshButton.IsEnabled = !aVisible;
            });
        }

        private void UpdateInstallationTitle()
        {
            // int.Parse throws if the stored ID is not numeric. FirstOrDefault gives null when no
            // installation has that ID.
            var id = int.Parse(Storage.Storage.CurrentInstallationID());
            var installs = Storage.Storage.Installations();
            var currentInstall = installs.Where(i => i.ID == id).FirstOrDefault();

            Device.BeginInvokeOnMainThread(() =>
            {
                // Puts the status back to the refresh label until ReloadData writes the outcome.
                StatusInformation.Text = AppResources.StatusInfoRefreshLabel;
                Title = currentInstall.Name;
            }); 
        }

        private async Task ReloadData()
        {
            // Clears every tab's reload flag, then reloads the visible tab. The other tabs reload
            // their data the next time they are selected.
            CheckCurrentScreen();
            SetActivityIndicatorVisible(true);
            UpdateInstallationTitle();

            // The messages bracket the fetch, so subscribers can react to its start and end, with
            // Application.Current as the sender.
            MessagingCenter.Send(Application.Current, "data_updating");

            await VStorage.GetInstallData();
            // Set directly on the field so the setter's IsBusy and title updates are not
            // triggered.
            isValid = true;

            MessagingCenter.Send(Application.Current, "data_updated");

            SetActivityIndicatorVisible(false);

            Device.BeginInvokeOnMainThread(() =>
            {
                // Set on the main thread because the property change it raises drives the bound
                // message bar.
                hasError = (!VStorage.LastRequestSucceeded);

                // The outcome is checked in order: success first, then service unavailable, then
                // any other failure. Each message gets the local time in day/month/year 24-hour
                // format.
                if (VStorage.LastRequestSucceeded)
                {
                    StatusInformation.Text = AppResources.StatusInfoLastUpdateLabel + ": " + DateTime.Now.ToString("dd/MM/yyyy HH:mm:ss");
                }
                else if (!VStorage.IsServiceAvailable)
                {
                    StatusInformation.Text = AppResources.StatusInfoServiceUnavailable + ": " + DateTime.Now.ToString("dd/MM/yyyy HH:mm:ss");
                }
                else
                {
                    StatusInformation.Text = AppResources.StatusInfoFailedLabel + ": " + DateTime.Now.ToString("dd/MM/yyyy HH:mm:ss");
                }
            });

            // Each timer tick starts another full ReloadData, which clears the tab flags again, so
            // the tab views are refreshed in every two-minute cycle.
            if (stoppableTimer == null)
            {
                stoppableTimer = new StoppableTimer(TimeSpan.FromMinutes(2), () => {
                    Task.Run(() => ReloadData());
                });
                stoppableTimer.Start();
            }
        }

        private void CheckCurrentScreen()
        {
            ClearTabbedPageReloadFlags();

            // The tab on screen reloads as if it had just been selected; the home tab shows the
            // data fetched by ReloadData.
            Device.BeginInvokeOnMainThread(() => TabbedPage_CurrentPageChanged(this, EventArgs.Empty));
        }

        protected override void OnSizeAllocated(double width, double height)
        {
            base.OnSizeAllocated(width, height);

            if (Device.RuntimePlatform == Device.Android)
            {
                // Stores the new size only when it differs from the cached one.
                if (!System.Object.Equals(this.width, width) || !System.Object.Equals(this.height, height))
                {
                    this.width = width;
                    this.height = height;
                }
            }

            // Runs on every platform. A square size counts as portrait, because width must be
            // strictly greater than height.
            isLandscape = width > height;
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
        }

        private void TabbedPage_CurrentPageChanged(object sender, EventArgs e)
        {
            // Maps the tab index to its view, so reordering the tabs means updating these cases.
            // Index 0 has nothing to load here.
            switch (Children.IndexOf(CurrentPage))
            {
                case 0: //Dashboard
                    break;
                    
                case 1: //Graphs
                    // Loads the view once and sets its flag, so switching away and back does not
                    // refetch until the next reload clears the flag.
                    if (!isGraphViewReloaded)
                    {
                        graphView.ReloadData();
                        isGraphViewReloaded = true;
                    }
                    break;

                case 2: //Notifs
                    if (!isNotifViewReloaded)
                    {
                        notifsView.ReloadData();
                        isNotifViewReloaded = true;
                    }
                    break;

                case 3: // Infos
                    if (!isInfoViewReloaded)
                    {
                        infoView.ReloadData();
                        isInfoViewReloaded = true;
                    }
                    break;

                default:
                    break;
            }
        }

        private void ClearTabbedPageReloadFlags()
        {
            isInfoViewReloaded = false;
            isGraphViewReloaded = false;
            isNotifViewReloaded = false;
        }

        private async void ShowNetworkAlert()
        {
            if (isShowingAlert)
            {
                return;
            }

            // Shows the alert only when connectivity is actually missing, whatever triggered the
            // message.
            if (!Network.HasConnectivity())
            {
                isShowingAlert = true;
                await DisplayAlert(AppResources.GlobalNoNetworkTitle, AppResources.GlobalNoNetworkMessage, "Ok");
                isShowingAlert = false;
            }
        }

        // Register Network Alert Event
        protected override void OnParentSet()
        {
            base.OnParentSet();
            // Unsubscribing first means that setting a parent again never adds a second handler.
            // When the page is removed (Parent is null), no handler remains.
            MessagingCenter.Unsubscribe<Application>(this, "alert_network");
            if (Parent == null)
                return;
            MessagingCenter.Subscribe<Application>(this, "alert_network", (sender) =>
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    ShowNetworkAlert();
                });
            });
        }

        protected override bool OnBackButtonPressed()
        {
            // Back goes to the home tab first, then resets the carousel to position 0, and only
            // from there closes the app.
            if (CurrentPage != home)
            {
                CurrentPage = home;
            }
            else if (carouselView.Position == 0)
            {
                // If no platform service is registered, the ?. makes this do nothing.
                DependencyService.Get<ICloseApplication>()?.closeApplication();
            }
            else
            {
                carouselView.Position = 0;
            }

            // Always returns true, so the system never handles the back press itself.
            return true;
        }
    }
}
