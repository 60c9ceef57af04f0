namespace Quasania.Core.DataProviders.Cryptocom.Models
{
    /// <summary>
    /// Marks the exchange's instrument model.
    /// </summary>
    public interface ICryptocomInstrument
    {
    }
}
