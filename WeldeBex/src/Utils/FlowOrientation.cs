namespace WeldeBex.Utils
{
    /// <summary>
    /// Direction in which a Flow's dots run for a positive value.
    /// </summary>
    public enum FlowOrientation
    {
        Left,
        Right,
        Top,
        Bottom,
        TopLeft,
        TopRight,
        BottomLeft,
        BottomRight
    }
}
