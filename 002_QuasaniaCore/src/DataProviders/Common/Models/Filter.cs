namespace Quasania.Core.DataProviders.Common.Models
{
    /// <summary>
    /// A trading rule of an instrument as its exchange lists it.
    /// </summary>
    public class Filter
    {
    }
}
