namespace Xceed.Wpf.Toolkit.Chart
{
    /// <summary>
    /// Whether an axis range comes from the data or from CustomRangeStart and CustomRangeEnd.
    /// </summary>
    public enum AxisScaleMode
    {
        Automatic,
        Manual
    }
}
