/*
 * Builds the pages of an installation-information carousel from data loaded in the background. The
 * constructor and ReloadData both start a background reload. That reload awaits the storage fetch,
 * copies the result into mInstallInfos and then posts a rebuild of ContentViews to the main
 * thread. ContentViews is swapped as a whole collection, and the swap raises a property change so
 * bindings pick up each rebuild. ReloadData first resets the carousel to a single installation
 * page with no data while the reload runs.
 */
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using WeldeBex.Models;

namespace WeldeBex
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class InformationView : ContentView
    {
        public ObservableCollection<View> ContentViews
        {
            get
            {
                return contentViews;
            }
            set
            {
                contentViews = value;
                // Bindings are notified because the whole collection is replaced rather than
                // edited in place.
                OnPropertyChanged("ContentViews");
            }
        }

        ObservableCollection<View> contentViews = new ObservableCollection<View>();

        double width;
        double height;

        InstallationInformations mInstallInfos;

        public InformationView()
        {
            InitializeComponent();
            UpdateInformations();
        }

        void UpdateInformations()
        {
            Task.Run(() =>
            {
                return ReloadInformationsAsync();
            }); //Fire and forget
        }

        async Task ReloadInformationsAsync()
        {
            await Storage.VStorage.GetInstallInfos();
            mInstallInfos = Storage.VStorage.InstallInfos;
            // The new pages are UI elements, so the rebuild is posted to the main thread instead
            // of running on the background thread.
            MainThread.BeginInvokeOnMainThread(() =>
            {
                RefreshCarousel();
            });
        }

        void RefreshCarousel()
        {
            // If no data has been loaded yet, the current pages are left as they are.
            if(mInstallInfos == null) {
                return;
            }

            // Pages are ordered installation first, then the installer only when hasValidInstaller
            // is true, then the Valvalix page, giving two or three pages.
            ObservableCollection<View> views = new ObservableCollection<View>{
                new InformationInstallationView {
                    Informations = mInstallInfos
                }
            };

            if (mInstallInfos.hasValidInstaller())
            {
                views.Add(
                    new InformationInstallerView
                    {
                        Installer = mInstallInfos.Installer
                    });
            }

            views.Add(
                new InformationValvalixView { 
                }
            );

            ContentViews = views;
        }

        void CleanCarousel() {
            // This is cleared before the page is built, so the lone installation page gets null
            // informations until the reload completes.
            mInstallInfos = null;
            ObservableCollection<View> views = new ObservableCollection<View> {
                new InformationInstallationView {
                    Informations = mInstallInfos
                }
            };
            ContentViews = views;
        }

        public void ReloadData() 
        {
            CleanCarousel();
            Task.Run(() => {
                UpdateInformations();
            }); // Runs the method on a new thread
        }

        protected override void OnSizeAllocated(double width, double height)
        {
            base.OnSizeAllocated(width, height);

            if (Device.RuntimePlatform == Device.Android)
            {
                //This SizeChanged event gets called twice for some random reason, causing the carousel to "refresh" twice. 
                //We create this "!=" statement to prevent that.
                if (!width.Equals(this.width) || !height.Equals(this.height))
                {
                    // Storing the last size makes a repeated call with identical values skip this
                    // branch on Android.
                    this.width = width;
                    this.height = height;
                }
            }
        }
    }
}
