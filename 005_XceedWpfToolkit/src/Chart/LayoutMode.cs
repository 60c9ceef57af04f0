namespace Xceed.Wpf.Toolkit.Chart
{
    /// <summary>
    /// How a layout engine places several series (Default: each series over the whole area).
    /// </summary>
    public enum LayoutMode
    {
        Default
    }
}
