namespace Quasania.Core.DataProviders.Kucoin.WebSockets
{
    /// <summary>
    /// Marks the exchange's websocket client; nothing reads it through this interface.
    /// </summary>
    public interface IKucoinWebSocketClient
    {
    }
}
