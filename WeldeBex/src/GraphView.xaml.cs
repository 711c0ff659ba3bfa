/*
 * Hosts three chart views (autarky, power profile, energy balance) behind three image buttons,
 * showing one at a time while keeping its button highlighted and the page title in step. A date
 * popup chooses the range. Handle_Clicked seeds the popup's limits and selection from VStorage and
 * shows it. On Ok, the chosen range is written back to VStorage and every chart reloads. IsBusy is
 * raised on reload and cleared when the visible chart reports a successful load through
 * view_OnDataLoaded.
 */
using System;
using WeldeBex.Storage;
using WeldeBex.Utils;
using Xamarin.CommunityToolkit.Extensions;
using Syncfusion.SfCalendar.XForms;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace WeldeBex
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class GraphView : ContentView
    {
        public const string DISABLE_BUTTON_COLOR_KEY = "DisabledButtonColor";
        public const string VALVALIX_PRIMARY_COLOR_KEY = "ValvalixPrimary";
        public const string GRAPH_POWER_PROFILE_DESCRIPTION_KEY = "GraphPowerProfileDescription";
        public const string GRAPH_ENERGY_BALANCE_DESCRIPTION_KEY = "GraphEnergyBalanceDescription";

        /// <summary>
        /// Both colors are read from the application resources once, at type initialization, so
        /// Application.Current and these keys must exist before GraphView is first used; later
        /// changes to those resources are not picked up.
        /// </summary>
        public static readonly Color DisableButtonColor = (Color)Xamarin.Forms.Application.Current.Resources[DISABLE_BUTTON_COLOR_KEY];
        public static readonly Color ValvalixPrimaryColor = (Color)Xamarin.Forms.Application.Current.Resources[VALVALIX_PRIMARY_COLOR_KEY];

        public static readonly ImageSource GraphCalendar = ImageSource.FromResource("WeldeBex.Resources.Drawable.graph_calendar.png");
        public static readonly ImageSource GraphCalendarSelected = ImageSource.FromResource("WeldeBex.Resources.Drawable.graph_calendar_selected.png");
        public SelectionRange SelectedRange { get; set; }

        /// <summary>
        /// The default value is the resource key itself, not translated text; UpdateTitle turns the
        /// key into the text shown in pageTitle.
        /// </summary>
        public static BindableProperty TitleProperty = BindableProperty.Create("GraphTitle", typeof(string), typeof(string), GRAPH_POWER_PROFILE_DESCRIPTION_KEY, BindingMode.OneWay);
        public static BindableProperty IsBusyProperty = BindableProperty.Create("IsBusy", typeof(bool), typeof(bool), null, BindingMode.OneWay);

        public bool IsBusy
        {
            get { return (bool)GetValue(IsBusyProperty); }
            set { SetValue(IsBusyProperty, value); }
        }

        public string GraphTitle
        {
            get { return (string)GetValue(TitleProperty); }
            private set { SetValue(TitleProperty, value); }
        }

        public ChooseDatePopup ChooseDatePopup { get; private set; } = new ChooseDatePopup();

        /// <summary>
        /// Stays true until the popup is confirmed with Ok; while it is true, ReloadData leaves
        /// VStorage's graph range untouched.
        /// </summary>
        private bool useDefaultStorageRange;

        public GraphView()
        {
            useDefaultStorageRange = true;
            // InitializeComponent must come first because the three update calls below read the
            // XAML-created views and buttons.
            InitializeComponent();

            UpdateTitle();
            UpdateButtonsColor();
            UpdateSelectedRangeFromVStorage();
        }

        /// <summary>
        /// Uses the stored graph range when VStorage has dates, otherwise a single-day range on
        /// today. FocusDate is moved to the range start, overwriting any focus a caller set just
        /// before.
        /// </summary>
        private void UpdateSelectedRangeFromVStorage()
        {
            SelectionRange newRange = new SelectionRange();

            if (VStorage.HasAvailableDates())
            {
                newRange.StartDate = VStorage.GraphsMinDate;
                newRange.EndDate = VStorage.GraphsMaxDate;
            }
            else
            {
                newRange.StartDate = DateTime.Today;
                newRange.EndDate = DateTime.Today;
            }

            ChooseDatePopup.SelectedRange = newRange;
            ChooseDatePopup.FocusDate = newRange.StartDate;
        }


        /// <summary>
        /// Re-enables all three buttons, then disables the clicked one; a sender that is not an
        /// ImageButton falls back to autarky. The disabled button marks the view that becomes
        /// visible, so exactly one view shows. Title and colors are refreshed last because both
        /// read IsVisible.
        /// </summary>
        private void ChangeView(object sender, EventArgs e)
        {
            ImageButton button = sender as ImageButton;

            autarkyButton.IsEnabled = true;
            powerProfileButton.IsEnabled = true;
            energyBalanceButton.IsEnabled = true;

            if (button == null)
            {
                autarkyButton.IsEnabled = false;
            }
            else
            {
                button.IsEnabled = false;
            }

            autarkyView.IsVisible = !autarkyButton.IsEnabled;
            powerProfileView.IsVisible = !powerProfileButton.IsEnabled;
            energyBalanceView.IsVisible = !energyBalanceButton.IsEnabled;

            UpdateTitle();
            UpdateButtonsColor();
        }

        /// <summary>
        /// Checks run in priority order (autarky, then power profile), with energy balance as the
        /// fallback, so it gets the primary color even when no view is visible.
        /// </summary>
        private void UpdateButtonsColor()
        {
            autarkyButton.BackgroundColor = DisableButtonColor;
            powerProfileButton.BackgroundColor = DisableButtonColor;
            energyBalanceButton.BackgroundColor = DisableButtonColor;

            if (autarkyView.IsVisible)
            {
                autarkyButton.BackgroundColor = ValvalixPrimaryColor;
            }
            else if (powerProfileView.IsVisible)
            {
                powerProfileButton.BackgroundColor = ValvalixPrimaryColor;
            }
            else
            {
                energyBalanceButton.BackgroundColor = ValvalixPrimaryColor;
            }
        }

        /// <summary>
        /// Autarky shows no title. The other views store their resource key in GraphTitle and put
        /// its translation into pageTitle, calling ProvideValue with no service provider.
        /// </summary>
        private void UpdateTitle()
        {
            if (autarkyView.IsVisible)
            {
                GraphTitle = null;
                pageTitle.Text = "";
                return;
            }

            if (powerProfileView.IsVisible)
            {
                GraphTitle = GRAPH_POWER_PROFILE_DESCRIPTION_KEY;
            }
            else
            {
                GraphTitle = GRAPH_ENERGY_BALANCE_DESCRIPTION_KEY;
            }
            pageTitle.Text = new il8n.TranslateExtension() { Text = GraphTitle }.ProvideValue(null) as string;
        }


        /// <summary>
        /// The icon shows its selected state while the popup is open and reverts whatever the
        /// result. Only an Ok result ends use of the default range and reloads; cancelling leaves
        /// the data as it was.
        /// </summary>
        async void Handle_Clicked(object sender, System.EventArgs e)
        {
            ButtonCal.Source = GraphCalendarSelected;
            UpdatePickerValues();
            ChooseDatePopup.Reset();
            var result = await App.Current.MainPage.ShowPopupAsync(ChooseDatePopup);
            ButtonCal.Source = GraphCalendar;
            if(result is ChooseDatePopup.Return tmpResult && tmpResult == ChooseDatePopup.Return.Ok)
            {
                useDefaultStorageRange = false;
                ReloadData();
            }          
        }

        public void UpdatePickerValues()
        {
            // FromDate comes from the last entry and ToDate from the first, so the list is read as
            // newest first. An exception while building the limit is swallowed, and the previous
            // limit stays.
            if (VStorage.HasAvailableDates() && VStorage.AvailableDates.Count > 1)
            {
                try
                {
                    ChooseDatePopup.DateLimit = new Models.DateRange()
                    {
                        FromDate = VStorage.AvailableDates[VStorage.AvailableDates.Count - 1],
                        ToDate = VStorage.AvailableDates[0]
                    };
                    ChooseDatePopup.FocusDate = VStorage.AvailableDates[0];
                }
                catch
                {
                }

                ChooseDatePopup.BlackoutDates = VStorage.BlackoutDates;
                UpdateSelectedRangeFromVStorage();
                return;
            }
            
            // With one or no available date, the limit is yesterday through today. In both
            // branches, UpdateSelectedRangeFromVStorage runs last, so its FocusDate replaces the
            // one set here.
            ChooseDatePopup.DateLimit = new Models.DateRange()
            {
                FromDate = DateTime.Today.AddDays(-1),
                ToDate = DateTime.Today                
            };
            ChooseDatePopup.FocusDate = DateTime.Today;

            UpdateSelectedRangeFromVStorage();
        }
        public void ReloadData()
        {
            // IsBusy is only cleared when the visible view raises its data-loaded event with true.
            IsBusy = true;

            // Only read while useDefaultStorageRange is false; until the popup has been confirmed
            // this range is ignored.
            SelectionRange newRange = ChooseDatePopup.Calendar.SelectedRange as SelectionRange;
            // Once confirmed, the calendar's range is saved to VStorage before the three views
            // reload.
            if (useDefaultStorageRange == false)
            {
                VStorage.GraphsMinDate = newRange.StartDate;
                VStorage.GraphsMaxDate = newRange.EndDate;
            }
            autarkyView.ReloadData();
            powerProfileView.ReloadData();
            energyBalanceView.ReloadData();
        }


        protected override void OnSizeAllocated(double width, double height)
        {
            base.OnSizeAllocated(width, height);

            // Each chart is given 200 units more than this view's height (an allocated height of
            // 600 gives 800), and ForceLayout applies the change at once. The popup size is reset
            // on every allocation.
            var viewHeight = height + 200;
            autarkyView.HeightRequest = viewHeight;
            autarkyView.ForceLayout();

            powerProfileView.HeightRequest = viewHeight;
            powerProfileView.ForceLayout();

            energyBalanceView.HeightRequest = viewHeight;
            energyBalanceView.ForceLayout();

            ChooseDatePopup.Size = PopupSize.Medium;
        }

        protected override void OnParentSet()
        {
            base.OnParentSet();
        }

        private void view_OnDataLoaded(object sender, bool e)
        {
            ContentView view = (sender as ContentView);

            // Only a successful load (e true) from the visible view clears IsBusy; events from
            // hidden views or failed loads leave it set.
            if (view.IsVisible && e)
            {
                IsBusy = false;
            }
        }
    }
}
