/*
 * An autarky entry that is one number with its unit.
 */
namespace WeldeBex.Models
{
    public class AutarkyInfo : IAutarkyInfo
    {
        public string Title { get; set; }
        public bool ShowLineUpper { get; set; } = true;
        public float Value { get; set; }
        public string Unit { get; set; }
        public bool IsVisible { get; set; }

        public override string ToString()
        {
            // Prints at most two decimals with no trailing zeros: 3.14159 gives "3.14", 2.5 gives
            // "2.5" and 7 gives "7".
            return string.Format("{0:0.##} {1}", Value, Unit);
        }
    }
}
