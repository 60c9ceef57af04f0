namespace Xceed.Wpf.Toolkit.Chart
{
    /// <summary>
    /// How a chart label is written: across, or turned upright along a vertical axis.
    /// </summary>
    public enum TitleOrientation
    {
        Horizontal,
        Vertical
    }
}
