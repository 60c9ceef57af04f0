namespace Quasania.Core.DataProviders.BitGet
{
    /// <summary>
    /// Marks the exchange's instrument model; nothing is called through it.
    /// </summary>
    public interface IBitGetInstrument
    {
    }
}
