namespace Quasania.Core.DataProviders.Common.Enums
{
    /// <summary>
    /// The market of a websocket whose connection status a client reports.
    /// </summary>
    public enum MarketType
    {
        Spot,
        Future
    }
}
