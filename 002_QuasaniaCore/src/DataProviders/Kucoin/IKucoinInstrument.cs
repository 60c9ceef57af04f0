namespace Quasania.Core.DataProviders.Kucoin
{
    /// <summary>
    /// Marks the exchange's instrument model; nothing reads it through this interface.
    /// </summary>
    public interface IKucoinInstrument
    {
    }
}
