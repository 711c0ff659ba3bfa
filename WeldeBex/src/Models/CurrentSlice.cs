/*
 * Holds a Start and an End index as two plain integers.
 */
namespace WeldeBex.Models
{
    public class CurrentSlice
    {
        public int Start { get; set; }
        public int End { get; set; }
    }
}
