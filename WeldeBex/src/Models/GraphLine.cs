/*
 * Adds nothing to GraphData and only gives line series their own type.
 */
namespace WeldeBex.Models
{
    public class GraphLine : GraphData
    {
    }
}
