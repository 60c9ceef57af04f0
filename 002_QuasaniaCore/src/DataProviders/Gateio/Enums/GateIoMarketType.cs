namespace Quasania.Core.DataProviders.GateIo.Enums
{
    /// <summary>
    /// Gate's markets. The pieces of the client name them in several spellings; each spelling is
    /// the same value, so instruments, tickers and requests of one market compare equal.
    /// </summary>
    public enum GateIoMarketType
    {
        Spot,
        Futures,
        SPOT = Spot,
        Future = Futures,
        USDT_FUTURES = Futures
    }
}
