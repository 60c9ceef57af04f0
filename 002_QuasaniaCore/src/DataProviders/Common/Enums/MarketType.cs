namespace Quasania.Core.DataProviders.Common.Enums
{
    /// <summary>
    /// The market a websocket status event belongs to.
    /// </summary>
    public enum MarketType
    {
        SPOT,
        FUTURES
    }
}
