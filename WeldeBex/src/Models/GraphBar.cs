/*
 * Adds nothing to GraphData and only gives bar series their own type.
 */
namespace WeldeBex.Models
{
    public class GraphBar : GraphData
    {
    }
}
