namespace Quasania.Core.DataProviders.Binance.Websockets
{
    /// <summary>
    /// The handlers of Binance's futures user-data stream messages.
    /// </summary>
    public class UserDataFuturesWebSocketMessages
    {
    }
}
