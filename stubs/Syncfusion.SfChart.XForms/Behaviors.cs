// Stand-in for Syncfusion SfChart for Xamarin.Forms: the types this app uses; draws nothing.
using Xamarin.Forms;

namespace Syncfusion.SfChart.XForms
{
    public abstract class ChartBehavior : BindableObject
    {
    }

    public class ChartZoomPanBehavior : ChartBehavior
    {
        public bool EnableZooming { get; set; } = true;
        public bool EnableDoubleTap { get; set; } = true;
        public ZoomMode ZoomMode { get; set; }

        internal double ZoomFactor { get; private set; } = 1;

        /// <summary>
        /// Here Reset only puts ZoomFactor back to 1, a value nothing in the stub changes since
        /// there is no zooming, whereas Syncfusion's Reset returns zoomed axes to their full range.
        /// </summary>
        public void Reset()
        {
            ZoomFactor = 1;
        }
    }

    public class ChartTrackballBehavior : ChartBehavior
    {
        ChartTrackballLabelStyle labelStyle;

        public bool ShowLabel { get; set; } = true;
        public bool ShowLine { get; set; } = true;
        public TrackballLabelDisplayMode LabelDisplayMode { get; set; }
        public ChartTrackballLabelStyle LabelStyle { get => labelStyle; set { labelStyle = value; ChartContext.Inherit(this, value); } }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            ChartContext.Inherit(this, LabelStyle);
        }
    }

    public class ChartTrackballLabelStyle : BindableObject
    {
        public static readonly BindableProperty LabelFormatProperty
            = BindableProperty.Create(nameof(LabelFormat), typeof(string), typeof(ChartTrackballLabelStyle), null);
        public string LabelFormat { get => (string)GetValue(LabelFormatProperty); set => SetValue(LabelFormatProperty, value); }
    }

    public enum ZoomMode
    {
        X
    }

    public enum TrackballLabelDisplayMode
    {
        GroupAllPoints
    }
}
