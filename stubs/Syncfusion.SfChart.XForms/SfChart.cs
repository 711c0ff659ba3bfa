// Stand-in for Syncfusion SfChart for Xamarin.Forms: the types this app uses; draws nothing.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using Xamarin.Forms;

namespace Syncfusion.SfChart.XForms
{
    public class SfChart : View
    {
        public static readonly BindableProperty SeriesProperty
            = BindableProperty.Create(nameof(Series), typeof(ChartSeriesCollection), typeof(SfChart), null, propertyChanged: OnSeriesChanged);
        public ChartSeriesCollection Series { get => (ChartSeriesCollection)GetValue(SeriesProperty); set => SetValue(SeriesProperty, value); }

        public static readonly BindableProperty TitleProperty
            = BindableProperty.Create(nameof(Title), typeof(ChartTitle), typeof(SfChart), null, propertyChanged: OnChildChanged);
        public ChartTitle Title { get => (ChartTitle)GetValue(TitleProperty); set => SetValue(TitleProperty, value); }

        public static readonly BindableProperty LegendProperty
            = BindableProperty.Create(nameof(Legend), typeof(ChartLegend), typeof(SfChart), null, propertyChanged: OnChildChanged);
        public ChartLegend Legend { get => (ChartLegend)GetValue(LegendProperty); set => SetValue(LegendProperty, value); }

        ChartAxis primaryAxis;
        ChartAxis secondaryAxis;

        /// <summary>
        /// These are plain properties, not bindable ones, so the axes cannot be set through a
        /// binding or a style here. In Syncfusion's SfChart, PrimaryAxis and SecondaryAxis are
        /// bindable properties.
        /// </summary>
        public ChartAxis PrimaryAxis { get => primaryAxis; set { primaryAxis = value; ChartContext.Inherit(this, value); Update(); } }
        public ChartAxis SecondaryAxis { get => secondaryAxis; set { secondaryAxis = value; ChartContext.Inherit(this, value); Update(); } }

        public ObservableCollection<ChartBehavior> ChartBehaviors { get; } = new ObservableCollection<ChartBehavior>();

        public SfChart()
        {
            ChartBehaviors.CollectionChanged += (sender, e) => ChartContext.Inherit(this, e.NewItems);
            Series = new ChartSeriesCollection();
        }

        static void OnChildChanged(BindableObject bindable, object oldValue, object newValue)
        {
            ChartContext.Inherit(bindable, (BindableObject)newValue);
        }

        static void OnSeriesChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var chart = (SfChart)bindable;
            if (oldValue is ChartSeriesCollection oldSeries)
            {
                oldSeries.CollectionChanged -= chart.OnSeriesCollectionChanged;
                chart.Detach(oldSeries);
            }
            if (newValue is ChartSeriesCollection newSeries)
            {
                newSeries.CollectionChanged += chart.OnSeriesCollectionChanged;
                chart.Attach(newSeries);
            }
            chart.Update();
        }

        void OnSeriesCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.OldItems != null)
                Detach(e.OldItems);
            if (e.NewItems != null)
                Attach(e.NewItems);
            Update();
        }

        void Attach(IEnumerable series)
        {
            foreach (ChartSeries item in series)
                item.ItemsSourceChanged += OnItemsSourceChanged;
            ChartContext.Inherit(this, series);
        }

        void Detach(IEnumerable series)
        {
            foreach (ChartSeries item in series)
                item.ItemsSourceChanged -= OnItemsSourceChanged;
        }

        void OnItemsSourceChanged(object sender, EventArgs e)
        {
            Update();
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            ChartContext.Inherit(this, Title, Legend, PrimaryAxis, SecondaryAxis);
            ChartContext.Inherit(this, Series);
            ChartContext.Inherit(this, ChartBehaviors);
            Update();
        }

        /// <summary>
        /// Reads every series' points, works out each axis range from them, and raises the axis
        /// and data marker events as a chart does when it lays out its series.
        /// </summary>
        void Update()
        {
            if (Series == null)
                return;
            var ranges = new Dictionary<ChartAxis, (double Min, double Max)>();
            foreach (var series in Series)
            {
                var points = series.ReadPoints();
                series.CreateDataMarkerLabels(points);
                if (series is DoughnutSeries)
                    continue;
                Extend(ranges, PrimaryAxis, points.Select((p, i) => PrimaryAxis?.ValueOf(p.X, i) ?? double.NaN));
                Extend(ranges, series.YAxis ?? SecondaryAxis, points.Select(p => p.Y));
            }
            foreach (var range in ranges)
                range.Key.ApplyRange(range.Value.Min, range.Value.Max);
            foreach (var axis in ranges.Keys.OfType<NumericalAxis>())
                axis.CreateLabels();
        }

        static void Extend(Dictionary<ChartAxis, (double Min, double Max)> ranges, ChartAxis axis, IEnumerable<double> values)
        {
            if (axis == null)
                return;
            foreach (var value in values.Where(v => !double.IsNaN(v) && !double.IsInfinity(v)))
            {
                ranges[axis] = ranges.TryGetValue(axis, out var range)
                    ? (Math.Min(range.Min, value), Math.Max(range.Max, value))
                    : (value, value);
            }
        }

        /// <summary>
        /// This stub describes the title and each series, one line per series. Syncfusion's chart
        /// keeps the inherited ToString, which gives only its type name.
        /// </summary>
        public override string ToString()
        {
            string head = "chart \"" + Title?.Text + "\": ";
            if (Series == null || Series.Count == 0)
                return head + "no series";
            return string.Join("\n", Series.Select(s => head + s.Describe(s.YAxis != null && s.YAxis != SecondaryAxis)));
        }
    }

    /// <summary>
    /// Hands a chart's BindingContext down to its child objects, so bindings on them resolve
    /// against the chart's view model.
    /// </summary>
    internal static class ChartContext
    {
        public static void Inherit(BindableObject parent, params BindableObject[] children)
        {
            Inherit(parent, (IEnumerable)children);
        }

        public static void Inherit(BindableObject parent, IEnumerable children)
        {
            if (children == null)
                return;
            foreach (var child in children.OfType<BindableObject>())
                BindableObject.SetInheritedBindingContext(child, parent.BindingContext);
        }
    }

    public class ChartTitle : BindableObject
    {
        public static readonly BindableProperty TextProperty
            = BindableProperty.Create(nameof(Text), typeof(string), typeof(ChartTitle), null);
        public string Text { get => (string)GetValue(TextProperty); set => SetValue(TextProperty, value); }

        public Color TextColor { get; set; } = Color.Default;
        public double FontSize { get; set; }
        public Thickness Margin { get; set; }
        public LineBreakMode LineBreakMode { get; set; }
    }

    public class ChartLegend : BindableObject
    {
        ChartLegendLabelStyle labelStyle;

        public Thickness Margin { get; set; }
        public LegendPlacement DockPosition { get; set; } = LegendPlacement.Top;
        public ChartLegendOverflowMode OverflowMode { get; set; }
        public DataTemplate ItemTemplate { get; set; }
        public ChartLegendLabelStyle LabelStyle { get => labelStyle; set { labelStyle = value; ChartContext.Inherit(this, value); } }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            ChartContext.Inherit(this, LabelStyle);
        }
    }

    public class ChartLegendLabelStyle : BindableObject
    {
        public Color TextColor { get; set; } = Color.Default;
        public double FontSize { get; set; }
        public Thickness Margin { get; set; }
    }

    public enum LegendPlacement
    {
        Top,
        Bottom,
        Left,
        Right
    }

    public enum ChartLegendOverflowMode
    {
        Scroll,
        Wrap
    }
}
