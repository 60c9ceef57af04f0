namespace Xceed.Wpf.Toolkit.Chart
{
    /// <summary>
    /// Whether an axis divides its range into TicksCount steps or puts a tick at each data value.
    /// </summary>
    public enum AxisGraduationMode
    {
        Automatic,
        Manual
    }
}
