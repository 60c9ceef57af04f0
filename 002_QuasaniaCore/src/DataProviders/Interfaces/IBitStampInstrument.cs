namespace Quasania.Core.DataProviders.Interfaces
{
    /// <summary>
    /// The exchange's instrument as the BitStamp provider keeps it (BitStampInstrument). Nothing
    /// reads an instrument through this interface, so it declares no members.
    /// </summary>
    public interface IBitStampInstrument
    {
    }
}
