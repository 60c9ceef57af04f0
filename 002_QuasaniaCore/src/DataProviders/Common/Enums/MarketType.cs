namespace Quasania.Core.DataProviders.Common.Enums
{
    /// <summary>
    /// The market of a websocket whose connection status a client reports (Htx names Spot/Future,
    /// Crypto.com SPOT/FUTURES).
    /// </summary>
    public enum MarketType
    {
        Spot,
        Future,
        SPOT,
        FUTURES
    }
}
