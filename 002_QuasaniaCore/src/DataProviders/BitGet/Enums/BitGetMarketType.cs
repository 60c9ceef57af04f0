namespace Quasania.Core.DataProviders.BitGet.Enums
{
    /// <summary>
    /// Market of an instrument, as flags: maxMargin alone is the USDT futures (swap) market,
    /// maxMargin with usdtMargined is spot (see BitGetInstrumentManager.TypeConvertTable).
    /// Futures and UsdtFutures name the same market, so futures tickers meet futures instruments.
    /// </summary>
    public enum BitGetMarketType
    {
        maxMargin = 1,
        usdtMargined = 2,
        Futures = maxMargin,
        UsdtFutures = maxMargin,
        Spot = maxMargin | usdtMargined
    }
}
