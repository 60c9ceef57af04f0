namespace Quasania.Core.DataProviders.Cryptocom.Websockets
{
    /// <summary>
    /// Marks the exchange's websocket client.
    /// </summary>
    public interface ICryptocomWebSocketClient
    {
    }
}
