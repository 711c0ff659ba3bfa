/*
 * A doughnut chart: its slices, a colour model for the Syncfusion chart, and a title with one
 * value filled in.
 */
using System.Collections.Generic;
using Syncfusion.SfChart.XForms;

namespace WeldeBex.Models
{
    public class GraphDoughnut
    {
        public string Title { get; set; }
        /// <summary>
        /// Title is a format string, and ValueInTitle fills its {0}; a null value leaves that spot
        /// empty.
        /// </summary>
        public string FormattedTitle => string.Format(Title, ValueInTitle);
        public double? ValueInTitle { get; set; }
        public List<GraphPart> Parts { get; set; }
        public ChartColorModel Colors { get; set; }
    }
}
