namespace Quasania.Core.DataProviders.Common.Models
{
    /// <summary>
    /// A trading rule of an instrument; the providers keep an array of them on their instrument
    /// models and read none of its members.
    /// </summary>
    public class Filter
    {
    }
}
