namespace Quasania.Core.DataProviders.Cryptocom.Enums
{
    /// <summary>
    /// The exchange's two markets: spot pairs and derivatives (perpetual swaps and futures). The
    /// client pieces name the derivatives market in several ways; they are one value, so a market
    /// set under one name is found under the others.
    /// </summary>
    public enum CryptocomMarketType
    {
        Spot = 0,
        Derivatives = 1,

        SPOT = Spot,
        FUTURES = Derivatives,
        Futures = Derivatives,
        Perpetual = Derivatives,
        PerpetualFutures = Derivatives
    }
}
