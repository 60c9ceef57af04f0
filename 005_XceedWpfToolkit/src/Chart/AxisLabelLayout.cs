namespace Xceed.Wpf.Toolkit.Chart
{
    /// <summary>
    /// How an axis places tick labels that do not fit on one row: all rows, or only the first row.
    /// </summary>
    public enum AxisLabelLayout
    {
        ShowAll,
        FirstLevelOnly
    }
}
