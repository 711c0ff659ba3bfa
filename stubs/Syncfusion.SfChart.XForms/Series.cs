// Stand-in for Syncfusion SfChart for Xamarin.Forms: the types this app uses; draws nothing.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using Xamarin.Forms;

namespace Syncfusion.SfChart.XForms
{
    public abstract class ChartSeries : BindableObject
    {
        /// <summary>
        /// Only replacing ItemsSource raises ItemsSourceChanged, so adding to or removing from an
        /// ObservableCollection source goes unnoticed here, whereas Syncfusion's series updates on
        /// such collection changes.
        /// </summary>
        public static readonly BindableProperty ItemsSourceProperty
            = BindableProperty.Create(nameof(ItemsSource), typeof(IEnumerable), typeof(ChartSeries), null,
                propertyChanged: (bindable, oldValue, newValue) => ((ChartSeries)bindable).ItemsSourceChanged?.Invoke(bindable, EventArgs.Empty));
        public IEnumerable ItemsSource { get => (IEnumerable)GetValue(ItemsSourceProperty); set => SetValue(ItemsSourceProperty, value); }

        public static readonly BindableProperty ColorModelProperty
            = BindableProperty.Create(nameof(ColorModel), typeof(ChartColorModel), typeof(ChartSeries), null,
                propertyChanged: (bindable, oldValue, newValue) => ChartContext.Inherit(bindable, (BindableObject)newValue));
        public ChartColorModel ColorModel { get => (ChartColorModel)GetValue(ColorModelProperty); set => SetValue(ColorModelProperty, value); }

        ChartDataMarker dataMarker;

        public string XBindingPath { get; set; }
        public string YBindingPath { get; set; }
        public string Label { get; set; }
        public Color Color { get; set; } = Color.Default;
        public ChartAxis YAxis { get; set; }
        /// <summary>
        /// Stored but never read in this stub, so changes to item properties update nothing,
        /// whereas in Syncfusion true makes the series follow INotifyPropertyChanged on its items.
        /// </summary>
        public bool ListenPropertyChange { get; set; }
        public bool IsVisibleOnLegend { get; set; }
        public bool EnableAnimation { get; set; }
        public ChartDataMarker DataMarker { get => dataMarker; set { dataMarker = value; ChartContext.Inherit(this, value); } }

        public event EventHandler<ChartDataMarkerLabelCreatedEventArgs> DataMarkerLabelCreated;

        internal event EventHandler ItemsSourceChanged;

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            ChartContext.Inherit(this, ColorModel, DataMarker);
        }

        /// <summary>
        /// Reads one point per item of ItemsSource: the XBindingPath and YBindingPath properties,
        /// or XValue and YValue of a ChartDataPoint when no path is set.
        /// </summary>
        internal List<(object X, double Y, object Item)> ReadPoints()
        {
            var points = new List<(object X, double Y, object Item)>();
            if (ItemsSource == null)
                return points;
            foreach (var item in ItemsSource)
            {
                var point = item as ChartDataPoint;
                object x = string.IsNullOrEmpty(XBindingPath) ? point?.XValue : Read(item, XBindingPath);
                object y = string.IsNullOrEmpty(YBindingPath) ? point?.YValue : Read(item, YBindingPath);
                points.Add((x, ToDouble(y), item));
            }
            return points;
        }

        internal void CreateDataMarkerLabels(List<(object X, double Y, object Item)> points)
        {
            if (DataMarker == null || DataMarkerLabelCreated == null)
                return;
            for (int i = 0; i < points.Count; i++)
            {
                var label = new ChartDataMarkerLabel(i, points[i].Item, points[i].Y.ToString("0.##", CultureInfo.CurrentCulture));
                DataMarkerLabelCreated(this, new ChartDataMarkerLabelCreatedEventArgs(label));
            }
        }

        internal string Describe(bool secondAxis)
        {
            var points = ReadPoints();
            string text = GetType().Name + " \"" + Label + "\" " + points.Count + " points";
            if (points.Count > 8)
            {
                var ys = points.Select(p => p.Y).Where(y => !double.IsNaN(y)).ToList();
                text += ", x " + Format(points[0].X) + ".." + Format(points[points.Count - 1].X);
                text += ys.Count > 0 ? ", y " + Format(ys.Min()) + ".." + Format(ys.Max()) : ", y none";
            }
            else if (points.Count > 0)
            {
                text += ", " + string.Join(", ", points.Select(p => Format(p.X) + "=" + Format(p.Y)));
            }
            return secondAxis ? text + ", second axis" : text;
        }

        internal static double ToDouble(object value)
        {
            try
            {
                return value == null ? double.NaN : Convert.ToDouble(value, CultureInfo.InvariantCulture);
            }
            catch (Exception e) when (e is InvalidCastException || e is FormatException || e is OverflowException)
            {
                return double.NaN;
            }
        }

        static object Read(object item, string path)
        {
            return item?.GetType().GetProperty(path)?.GetValue(item);
        }

        static string Format(object value)
        {
            switch (value)
            {
                case null:
                    return "null";
                case DateTime date:
                    return date.ToString("yyyy-MM-dd HH:mm", CultureInfo.InvariantCulture);
                case double number:
                    return number.ToString("0.###", CultureInfo.InvariantCulture);
                case IFormattable formattable:
                    return formattable.ToString(null, CultureInfo.InvariantCulture);
                default:
                    return value.ToString();
            }
        }
    }

    public class ColumnSeries : ChartSeries
    {
    }

    public class FastLineSeries : ChartSeries
    {
    }

    public class DoughnutSeries : ChartSeries
    {
        public double StartAngle { get; set; }
        public double EndAngle { get; set; } = 360;
        public CircularSeriesDataMarkerPosition DataMarkerPosition { get; set; }
    }

    public class ChartSeriesCollection : ObservableCollection<ChartSeries>
    {
    }

    public class ChartDataPoint
    {
        public ChartDataPoint(object xValue, double yValue)
        {
            XValue = xValue;
            YValue = yValue;
        }

        public object XValue { get; }
        public double YValue { get; }
    }

    public class ChartDataMarker : BindableObject
    {
        DataMarkerLabelStyle labelStyle;

        public LabelContent LabelContent { get; set; }
        public Color MarkerColor { get; set; } = Color.Default;
        public DataTemplate LabelTemplate { get; set; }
        public DataMarkerLabelStyle LabelStyle { get => labelStyle; set { labelStyle = value; ChartContext.Inherit(this, value); } }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            ChartContext.Inherit(this, LabelStyle);
        }
    }

    public class DataMarkerLabelStyle : BindableObject
    {
        public Color BackgroundColor { get; set; } = Color.Default;
        public double FontSize { get; set; }
        public FontAttributes FontAttributes { get; set; }
    }

    public class ChartDataMarkerLabel
    {
        internal ChartDataMarkerLabel(int index, object data, string label)
        {
            Index = index;
            Data = data;
            Label = label;
        }

        public int Index { get; }
        public object Data { get; }
        public string Label { get; set; }
    }

    public class ChartDataMarkerLabelCreatedEventArgs : EventArgs
    {
        internal ChartDataMarkerLabelCreatedEventArgs(ChartDataMarkerLabel dataMarkerLabel)
        {
            DataMarkerLabel = dataMarkerLabel;
        }

        public ChartDataMarkerLabel DataMarkerLabel { get; }
    }

    public class ChartColorModel : BindableObject
    {
        public static readonly BindableProperty CustomBrushesProperty
            = BindableProperty.Create(nameof(CustomBrushes), typeof(List<Color>), typeof(ChartColorModel), null);
        public List<Color> CustomBrushes { get => (List<Color>)GetValue(CustomBrushesProperty); set => SetValue(CustomBrushesProperty, value); }

        public ChartColorPalette Palette { get; set; }
    }

    public class ChartColorCollection : List<Color>
    {
    }

    public enum ChartColorPalette
    {
        TomatoSpectrum,
        Custom
    }

    public enum CircularSeriesDataMarkerPosition
    {
        Inside
    }

    public enum LabelContent
    {
        YValue
    }
}
