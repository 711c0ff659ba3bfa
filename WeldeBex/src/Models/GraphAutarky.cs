/*
 * Adds nothing to GraphData and only gives autarky series their own type.
 */
namespace WeldeBex.Models
{
    public class GraphAutarky : GraphData
    {
    }
}
