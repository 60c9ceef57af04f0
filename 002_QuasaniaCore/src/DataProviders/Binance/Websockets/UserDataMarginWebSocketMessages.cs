namespace Quasania.Core.DataProviders.Binance.Websockets
{
    /// <summary>
    /// The handlers of Binance's margin user-data stream messages.
    /// </summary>
    public class UserDataMarginWebSocketMessages
    {
    }
}
