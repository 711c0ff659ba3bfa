// Stand-in for Syncfusion SfChart for Xamarin.Forms: the types this app uses; draws nothing.
using System;
using System.Globalization;
using Xamarin.Forms;

namespace Syncfusion.SfChart.XForms
{
    public abstract class ChartAxis : BindableObject
    {
        ChartAxisLabelStyle labelStyle;
        ChartTrackballLabelStyle trackballLabelStyle = new ChartTrackballLabelStyle();
        double actualMinimum = double.NaN;
        double actualMaximum = double.NaN;

        public bool IsVisible { get; set; } = true;
        public bool ShowMajorGridLines { get; set; } = true;
        public bool ShowMinorGridLines { get; set; }
        public bool OpposedPosition { get; set; }
        public bool ShowTrackballInfo { get; set; }
        public ChartAxisLabelStyle LabelStyle { get => labelStyle; set { labelStyle = value; ChartContext.Inherit(this, value); } }
        public ChartTrackballLabelStyle TrackballLabelStyle { get => trackballLabelStyle; set { trackballLabelStyle = value; ChartContext.Inherit(this, value); } }

        public event EventHandler<ChartAxisLabelEventArgs> LabelCreated;
        public event EventHandler<ActualRangeChangedEventArgs> ActualRangeChanged;

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            ChartContext.Inherit(this, LabelStyle, TrackballLabelStyle);
        }

        /// <summary>
        /// Position of an x value on this axis: dates as OLE automation dates, numbers as
        /// themselves, anything else by its index.
        /// </summary>
        internal virtual double ValueOf(object value, int index)
        {
            if (value is DateTime date)
                return date.ToOADate();
            if (value == null || value is string)
                return index;
            return ChartSeries.ToDouble(value);
        }

        internal virtual void ApplyRange(double minimum, double maximum)
        {
            if (minimum == actualMinimum && maximum == actualMaximum)
                return;
            actualMinimum = minimum;
            actualMaximum = maximum;
            ActualRangeChanged?.Invoke(this, new ActualRangeChangedEventArgs());
        }

        internal void CreateLabel(double position, string content)
        {
            LabelCreated?.Invoke(this, new ChartAxisLabelEventArgs(position, content));
        }
    }

    public class CategoryAxis : ChartAxis
    {
        public double Interval { get; set; } = double.NaN;

        internal override double ValueOf(object value, int index)
        {
            return index;
        }
    }

    /// <summary>
    /// Empty in this stub, so positions come only from ChartAxis.ValueOf as OLE automation dates,
    /// while Syncfusion's DateTimeAxis also has its own interval, minimum and maximum settings.
    /// </summary>
    public class DateTimeAxis : ChartAxis
    {
    }

    public class NumericalAxis : ChartAxis
    {
        public double Interval { get; set; } = double.NaN;
        public double? Minimum { get; set; }
        public double? Maximum { get; set; }
        public double VisibleMinimum { get; private set; } = double.NaN;
        public double VisibleMaximum { get; private set; } = double.NaN;

        internal override void ApplyRange(double minimum, double maximum)
        {
            VisibleMinimum = Minimum ?? minimum;
            VisibleMaximum = Maximum ?? maximum;
            base.ApplyRange(VisibleMinimum, VisibleMaximum);
        }

        /// <summary>
        /// Raises LabelCreated for each tick of the visible range, every Interval or, when no
        /// Interval is set, every 1, 2 or 5 times a power of ten giving about five ticks.
        /// </summary>
        internal void CreateLabels()
        {
            if (double.IsNaN(VisibleMinimum) || double.IsNaN(VisibleMaximum))
                return;
            double step = Interval > 0 ? Interval : NiceInterval(VisibleMaximum - VisibleMinimum);
            double start = Math.Floor(VisibleMinimum / step) * step;
            string format = string.IsNullOrEmpty(LabelStyle?.LabelFormat) ? "0.##" : LabelStyle.LabelFormat;
            for (int i = 0; i <= 100 && start + i * step <= VisibleMaximum + step / 1000; i++)
            {
                double position = start + i * step;
                CreateLabel(position, position.ToString(format, CultureInfo.CurrentCulture));
            }
        }

        static double NiceInterval(double range)
        {
            if (!(range > 0))
                return 1;
            double magnitude = Math.Pow(10, Math.Floor(Math.Log10(range / 5)));
            double fraction = range / 5 / magnitude;
            return (fraction <= 1 ? 1 : fraction <= 2 ? 2 : fraction <= 5 ? 5 : 10) * magnitude;
        }
    }

    public class ChartAxisLabelStyle : BindableObject
    {
        public static readonly BindableProperty LabelFormatProperty
            = BindableProperty.Create(nameof(LabelFormat), typeof(string), typeof(ChartAxisLabelStyle), null);
        public string LabelFormat { get => (string)GetValue(LabelFormatProperty); set => SetValue(LabelFormatProperty, value); }
    }

    public class ChartAxisLabelEventArgs : EventArgs
    {
        internal ChartAxisLabelEventArgs(double position, string labelContent)
        {
            Position = position;
            LabelContent = labelContent;
        }

        public double Position { get; }
        public string LabelContent { get; set; }
    }

    /// <summary>
    /// Carries no values in this stub, unlike Syncfusion's ActualRangeChangedEventArgs, which
    /// reports the axis's new actual minimum and maximum.
    /// </summary>
    public class ActualRangeChangedEventArgs : EventArgs
    {
    }
}
