namespace Quasania.Core.Enums
{
    /// <summary>
    /// The DataSeriesValue of a FromCollection series: which collection of the client it follows.
    /// </summary>
    public enum CollectionDataSeriesValues
    {
        Position
    }
}
