/*
 * One chart point: a date on x and a float on y.
 */
using System;

namespace WeldeBex.Models
{
    public class GraphPoint
    {
        public DateTime x { get; set; }
        public float y { get; set; }
    }
}
