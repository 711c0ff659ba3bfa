/*
 * A dated autarky entry: a date range with its total and missing day counts, formatted as one line
 * of text.
 */
using WeldeBex.Resources;

namespace WeldeBex.Models
{
    public class AutarkyDateInfo : IAutarkyInfo
    {
        public string Title { get; set; }
        public bool ShowLineUpper { get; set; } = true;
        public DateRange Dates { get; set; }
        public float TotalDays { get; set; }
        public float MissingDays { get; set; }
        public bool IsVisible { get; set; }

        public override string ToString()
        {
            // Dates are in the culture's short date form, and a count above 1 takes the plural
            // word, so 1 or 0.5 stays singular. Dates must be set.
            return string.Format("{0:d} - {1:d} | {2} {3}, {4} {5}", Dates.FromDate, Dates.ToDate, TotalDays, TotalDays > 1 ?
            AppResources.DateDays : AppResources.DateDay, MissingDays, MissingDays > 1 ? AppResources.DateMissings : AppResources.DateMissing);
        }
    }
}
