namespace Xceed.Wpf.Toolkit.Chart
{
    /// <summary>
    /// What an axis shows as tick labels: the numbers, dates (OLE Automation values) or the data points' labels.
    /// </summary>
    public enum LabelsType
    {
        Numeric,
        DateTime,
        Labels
    }
}
