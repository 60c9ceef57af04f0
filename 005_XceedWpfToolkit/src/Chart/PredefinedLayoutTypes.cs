namespace Xceed.Wpf.Toolkit.Chart
{
    /// <summary>
    /// The built-in chart layouts.
    /// </summary>
    public enum PredefinedLayoutTypes
    {
        Doughnut
    }
}
