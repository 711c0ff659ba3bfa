/*
 * Shows a card with a two-bar chart comparing a yesterday value with a today value, plus a title,
 * an icon and a unit. The values, colours and texts are bindable properties. ChartDataPoints and
 * CustomBrushes are built fresh from them on each read. OnPropertyChanged raises change notices
 * for these two whenever their source properties change. NaN stands for "no value": the bar is
 * drawn at 0 and its marker label reads "--".
 */
using Syncfusion.SfChart.XForms;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace WeldeBex
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DailyEnergyCard : ContentView
    {
        public static readonly BindableProperty CardTitleProperty
            = BindableProperty.Create(nameof(CardTitle), typeof(string), typeof(DailyEnergyCard), string.Empty);
        public string CardTitle { get => (string)GetValue(CardTitleProperty); set => SetValue(CardTitleProperty, value); }

        public static readonly BindableProperty IconImageSourceProperty
            = BindableProperty.Create(nameof(IconImageSource), typeof(ImageSource), typeof(DailyEnergyCard));
        public ImageSource IconImageSource { get => (ImageSource)GetValue(IconImageSourceProperty); set => SetValue(IconImageSourceProperty, value); }


        /// <summary>
        /// The NaN default means a card with no value set shows an empty bar and "--" rather than a
        /// real zero.
        /// </summary>
        public static readonly BindableProperty YesterdayPowerProperty
           = BindableProperty.Create(nameof(YesterdayPower), typeof(double), typeof(DailyEnergyCard), defaultValue: double.NaN);
        public double YesterdayPower { get => (double)GetValue(YesterdayPowerProperty); set => SetValue(YesterdayPowerProperty, value); }

        public static readonly BindableProperty TodayPowerProperty
            = BindableProperty.Create(nameof(TodayPower), typeof(double), typeof(DailyEnergyCard), double.NaN);
        public double TodayPower { get => (double)GetValue(TodayPowerProperty); set => SetValue(TodayPowerProperty, value); }

        public List<ChartDataPoint> ChartDataPoints
        {
            // Yesterday is always index 0 and today index 1, matching the brush order in
            // CustomBrushes and the index checks in Cs_DataMarkerLabelCreated. NaN is plotted as 0
            // so the chart always gets a number.
            get => new List<ChartDataPoint>()
            {
                new ChartDataPoint(WeldeBex.Resources.AppResources.DailyEnergyYesterdayLabel , double.IsNaN(YesterdayPower) ? 0 : YesterdayPower),
                new ChartDataPoint(WeldeBex.Resources.AppResources.DailyEnergyTodayLabel , double.IsNaN(TodayPower) ? 0 : TodayPower)
            };
        }

        public static readonly BindableProperty UnitProperty
            = BindableProperty.Create(nameof(Unit), typeof(string), typeof(DailyEnergyCard), string.Empty);
        public string Unit { get => (string)GetValue(UnitProperty); set => SetValue(UnitProperty, value); }

        public static readonly BindableProperty YesterdayColorProperty
            = BindableProperty.Create(nameof(YesterdayColor), typeof(Color), typeof(DailyEnergyCard), Color.White);
        public Color YesterdayColor { get => (Color)GetValue(YesterdayColorProperty); set => SetValue(YesterdayColorProperty, value); }

        public static readonly BindableProperty TodayColorProperty
           = BindableProperty.Create(nameof(TodayColor), typeof(Color), typeof(DailyEnergyCard), Color.White);
        public Color TodayColor { get => (Color)GetValue(TodayColorProperty); set => SetValue(TodayColorProperty, value); }


        public ChartColorCollection CustomBrushes
        {
            get
            {
                // The colours are added in the same order as the data points, so the first brush
                // colours the yesterday bar.
                ChartColorCollection customBrushes = new ChartColorCollection();
                customBrushes.Add(YesterdayColor);
                customBrushes.Add(TodayColor);
                return customBrushes;
            }
        }

        void YLabelCreated(object sender, ChartAxisLabelEventArgs e)
        {
            // N1 gives one decimal place in the current culture, e.g. 1234.56 becomes "1,234.6"
            // under en-US.
            e.LabelContent = e.Position.ToString("N1");
        }

        void Cs_DataMarkerLabelCreated(object sender, ChartDataMarkerLabelCreatedEventArgs e)
        {
            ChartDataMarkerLabel label = e.DataMarkerLabel;
            // The index decides which value to test, so a missing value shows "--" instead of the
            // plotted 0. Otherwise 12.345 with Unit "kWh" becomes "12.3 kWh".
            if ((label.Index == 0 && double.IsNaN(YesterdayPower)) || (label.Index == 1 && double.IsNaN(TodayPower)))
                label.Label = "--";
            else if (label.Data is ChartDataPoint point)
                label.Label = point.YValue.ToString("N1") + " " + Unit;
            else
                label.Label = label.Label + " " + Unit;
        }

        public DailyEnergyCard()
        {
            InitializeComponent();
        }

        protected override void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            // The raises below re-enter this method with ChartDataPoints or CustomBrushes as the
            // name. Those names match no condition, so the recursion stops after one level.
            base.OnPropertyChanged(propertyName);
            if (propertyName == nameof(TodayPower) || propertyName == nameof(YesterdayPower))
                OnPropertyChanged(nameof(ChartDataPoints));
            if (propertyName == nameof(TodayColor) || propertyName == nameof(YesterdayColor))
                OnPropertyChanged(nameof(CustomBrushes));
            // When the binding context is cleared, the points are raised again so chart bindings
            // reread them.
            if (propertyName == nameof(BindingContext) && BindingContext == null)
                OnPropertyChanged(nameof(ChartDataPoints));
        }
    }
}
