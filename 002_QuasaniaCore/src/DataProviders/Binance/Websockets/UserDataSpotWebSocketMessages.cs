namespace Quasania.Core.DataProviders.Binance.Websockets
{
    /// <summary>
    /// The handlers of Binance's spot user-data stream messages.
    /// </summary>
    public class UserDataSpotWebSocketMessages
    {
    }
}
