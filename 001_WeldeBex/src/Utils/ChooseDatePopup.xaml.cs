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
        public Command CancelCommand => new Command(() => Dismiss(Return.Cancel));
        public Command OkCommand => new Command(() => Dismiss(Return.Ok));
        public static BindableProperty dateLimitProperty = BindableProperty.Create(nameof(WeldeBex.Utils.ChooseDatePopup.DateLimit), typeof(WeldeBex.Models.DateRange), typeof(WeldeBex.Models.DateRange), (object)null, Xamarin.Forms.BindingMode.TwoWay, (Xamarin.Forms.BindableProperty.ValidateValueDelegate)null, (Xamarin.Forms.BindableProperty.BindingPropertyChangedDelegate)null, (Xamarin.Forms.BindableProperty.BindingPropertyChangingDelegate)null, (Xamarin.Forms.BindableProperty.CoerceValueDelegate)null, (Xamarin.Forms.BindableProperty.CreateDefaultValueDelegate)null);
        public WeldeBex.Models.DateRange DateLimit
        {
            get { return (WeldeBex.Models.DateRange)GetValue(dateLimitProperty); }
            set { SetValue(dateLimitProperty, value); }
        }

        public static BindableProperty blackoutDatesProperty = BindableProperty.Create(nameof(WeldeBex.Utils.ChooseDatePopup.BlackoutDates), typeof(System.Collections.Generic.List<System.DateTime>), typeof(System.Collections.Generic.List<System.DateTime>), (object)null, Xamarin.Forms.BindingMode.TwoWay, (Xamarin.Forms.BindableProperty.ValidateValueDelegate)null, (Xamarin.Forms.BindableProperty.BindingPropertyChangedDelegate)null, (Xamarin.Forms.BindableProperty.BindingPropertyChangingDelegate)null, (Xamarin.Forms.BindableProperty.CoerceValueDelegate)null, (Xamarin.Forms.BindableProperty.CreateDefaultValueDelegate)null);
        public System.Collections.Generic.List<System.DateTime> BlackoutDates
        {
            get { return (System.Collections.Generic.List<System.DateTime>)GetValue(blackoutDatesProperty); }
            set { SetValue(blackoutDatesProperty, value); }
        }

        public SfCalendar Calendar => DatePicker;
        public ChooseDatePopup()
        {
            InitializeComponent();
        }

        public SelectionRange SelectedRange 
        {
            get => (SelectionRange)DatePicker.SelectedRange;
            set => DatePicker.SelectedRange = value; 
        }

        public static BindableProperty focusDatesProperty = BindableProperty.Create(nameof(WeldeBex.Utils.ChooseDatePopup.FocusDate), typeof(System.DateTime), typeof(System.DateTime), (object)null, Xamarin.Forms.BindingMode.TwoWay, (Xamarin.Forms.BindableProperty.ValidateValueDelegate)null, (Xamarin.Forms.BindableProperty.BindingPropertyChangedDelegate)null, (Xamarin.Forms.BindableProperty.BindingPropertyChangingDelegate)null, (Xamarin.Forms.BindableProperty.CoerceValueDelegate)null, (Xamarin.Forms.BindableProperty.CreateDefaultValueDelegate)null);
        public System.DateTime FocusDate
        {
            get { return (System.DateTime)GetValue(focusDatesProperty); }
            set { SetValue(focusDatesProperty, value); }
        }
    }
}
