/*
 * Describes one chart series: a list of dated points plus its unit, name, type and visibility.
 */
using System.Collections.Generic;

namespace WeldeBex.Models
{
    public class GraphData
    {
        public List<GraphPoint> Points { get; set; }
        public string Unit { get; set; }
        public string UserRef { get; set; }
        public object Name { get; set; }
        public string Type { get; set; }
        public bool Visible { get; set; }
    }
}
