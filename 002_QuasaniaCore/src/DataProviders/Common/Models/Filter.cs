namespace Quasania.Core.DataProviders.Common.Models
{
    /// <summary>
    /// A trading rule of an instrument as a provider lists it. The instruments carry a Filters
    /// array that nothing reads into, so the class declares no fields.
    /// </summary>
    public class Filter
    {
    }
}
