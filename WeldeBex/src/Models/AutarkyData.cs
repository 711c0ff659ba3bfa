/*
 * Holds the doughnut charts and the info entries for one autarky view.
 */
using System.Collections.Generic;

namespace WeldeBex.Models
{
    public class AutarkyData
    {
        public List<GraphDoughnut> Graphics { get; set; }
        public List<IAutarkyInfo> Informations { get; set; }
    }
}
