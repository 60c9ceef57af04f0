namespace Xceed.Wpf.Toolkit.Chart
{
    /// <summary>
    /// The direction of a chart line: an axis, a grid line or a tick.
    /// </summary>
    public enum Orientation
    {
        Horizontal,
        Vertical
    }
}
