namespace Quasania.Core.DataProviders.Okx;

/// <summary>
/// The stored instrument types of this provider, as the client compares them with an order's or
/// position's Instrument.Type: spot instruments are SPOT and the perpetual swaps are stored as
/// the terminal's futures type (FUTURE), which the live and depth subscriptions know.
/// </summary>
public static class InstrumentType
{
    public const string SPOT = Quasania.Model.Const.InstrumentType.SPOT;

    public const string Spot = SPOT;

    public const string Futures = Quasania.Model.Const.InstrumentType.FUTURE;

    public const string Swap = Futures;
}
