// Stand-in for Syncfusion's SfCalendar for Xamarin.Forms: the range selection, limits, blackout
// days and settings this app sets or binds. Draws nothing.
using System;
using System.Collections.Generic;
using Xamarin.Forms;

namespace Syncfusion.SfCalendar.XForms
{
    public enum SelectionMode { SingleSelection, MultiSelection, RangeSelection }

    public enum ViewMode { MonthView, YearView }

    public enum BlackoutDatesViewMode { Normal, Stripes }

    public class SfCalendar : View
    {
        public static readonly BindableProperty MinDateProperty = BindableProperty.Create(nameof(MinDate), typeof(DateTime), typeof(SfCalendar), DateTime.MinValue);
        public static readonly BindableProperty MaxDateProperty = BindableProperty.Create(nameof(MaxDate), typeof(DateTime), typeof(SfCalendar), DateTime.MaxValue);
        public static readonly BindableProperty MoveToDateProperty = BindableProperty.Create(nameof(MoveToDate), typeof(DateTime), typeof(SfCalendar), DateTime.Today);
        public static readonly BindableProperty BlackoutDatesProperty = BindableProperty.Create(nameof(BlackoutDates), typeof(List<DateTime>), typeof(SfCalendar));

        /// <summary>
        /// MinDate and MaxDate here only store their value, and nothing keeps MoveToDate or
        /// SelectedRange inside them, whereas Syncfusion's calendar keeps navigation and selection
        /// within these limits.
        /// </summary>
        public DateTime MinDate { get => (DateTime)GetValue(MinDateProperty); set => SetValue(MinDateProperty, value); }
        public DateTime MaxDate { get => (DateTime)GetValue(MaxDateProperty); set => SetValue(MaxDateProperty, value); }
        public DateTime MoveToDate { get => (DateTime)GetValue(MoveToDateProperty); set => SetValue(MoveToDateProperty, value); }
        public List<DateTime> BlackoutDates { get => (List<DateTime>)GetValue(BlackoutDatesProperty); set => SetValue(BlackoutDatesProperty, value); }

        public SelectionMode SelectionMode { get; set; }
        public ViewMode ViewMode { get; set; }
        public BlackoutDatesViewMode BlackoutDatesViewMode { get; set; }
        public double HeaderHeight { get; set; }
        public MonthViewSettings MonthViewSettings { get; set; }
        public YearViewSettings YearViewSettings { get; set; }
        public object SelectedRange { get; set; }
    }

    public class SelectionRange
    {
        public DateTime StartDate { get; set; }
        public DateTime EndDate { get; set; }
    }

    public class MonthViewSettings
    {
        public Color TodaySelectionBackgroundColor { get; set; }
        public Color DayHeaderBackgroundColor { get; set; }
        public Color HeaderBackgroundColor { get; set; }
        public Color DisabledBackgroundColor { get; set; }
        public Color BlackoutColor { get; set; }
        public Color CurrentMonthBackgroundColor { get; set; }
        public Color PreviousMonthBackgroundColor { get; set; }
        public Color DateSelectionColor { get; set; }
    }

    public class YearViewSettings
    {
        public Color HeaderBackground { get; set; }
        public Color LayoutBackground { get; set; }
        public Color MonthHeaderBackground { get; set; }
        public Color MonthLayoutBackground { get; set; }
    }
}
