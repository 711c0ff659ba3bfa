/*
 * A solar coverage doughnut whose title shows the percentage, or a note once coverage passes 100.
 */
using WeldeBex.Resources;

namespace WeldeBex.Models
{
    public class GraphDoughnutSolarCoverage : GraphDoughnut
    {
        /// <summary>
        /// This hides the base property with new rather than overriding it. At 87.46 the {0}
        /// becomes " : 87.5%", while at 120 it becomes empty and the resource text is appended. If
        /// the value is null, both tests are false.
        /// </summary>
        public new string FormattedTitle => string.Format(Title, ValueInTitle <= 100 ? string.Format(" : {0:F1}%", ValueInTitle) : "")
            + (ValueInTitle > 100 ? ". " + AppResources.AutarkyGraphSolarCoverageTitleProduceMore : "");
    }
}
