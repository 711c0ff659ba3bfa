/*
 * Date-choosing popup built around the DatePicker calendar declared in its XAML. Callers read the
 * choice through SelectedRange and learn the outcome from the Return value that the Ok or Cancel
 * command passes to Dismiss. DateLimit, BlackoutDates and FocusDate are bindable and two-way by
 * default, so XAML can feed them to the calendar.
 */
using Syncfusion.SfCalendar.XForms;
using System;
using System.Collections.Generic;
using Xamarin.CommunityToolkit.UI.Views;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace WeldeBex.Utils
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ChooseDatePopup : Popup
    {
        public enum Return { Cancel, Ok }
        /// <summary>
        /// Each read builds a new Command; running it closes the popup with Cancel as the result.
        /// </summary>
        public Command CancelCommand => new Command(() => Dismiss(Return.Cancel));
        public Command OkCommand => new Command(() => Dismiss(Return.Ok));
        public static BindableProperty dateLimitProperty = BindableProperty.Create(nameof(DateLimit), typeof(Models.DateRange), typeof(Models.DateRange), null, BindingMode.TwoWay);
        public Models.DateRange DateLimit
        {
            get { return (Models.DateRange)GetValue(dateLimitProperty); }
            set { SetValue(dateLimitProperty, value); }
        }

        public static BindableProperty blackoutDatesProperty = BindableProperty.Create(nameof(BlackoutDates), typeof(List<DateTime>), typeof(List<DateTime>), null, BindingMode.TwoWay);
        public List<DateTime> BlackoutDates
        {
            get { return (List<DateTime>)GetValue(blackoutDatesProperty); }
            set { SetValue(blackoutDatesProperty, value); }
        }

        /// <summary>
        /// Exposes the XAML-generated calendar so callers can configure it directly.
        /// </summary>
        public SfCalendar Calendar => DatePicker;
        public ChooseDatePopup()
        {
            InitializeComponent();
        }

        public SelectionRange SelectedRange 
        {
            // Reads straight through to the calendar rather than storing a copy; the cast fails if
            // the calendar holds a value of another type.
            get => (SelectionRange)DatePicker.SelectedRange;
            set => DatePicker.SelectedRange = value; 
        }

        public static BindableProperty focusDatesProperty = BindableProperty.Create(nameof(FocusDate), typeof(DateTime), typeof(DateTime), null, BindingMode.TwoWay);
        public DateTime FocusDate
        {
            get { return (DateTime)GetValue(focusDatesProperty); }
            set { SetValue(focusDatesProperty, value); }
        }
    }
}
