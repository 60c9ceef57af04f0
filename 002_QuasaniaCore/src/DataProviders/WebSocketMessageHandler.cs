namespace Quasania.Core.DataProviders
{
    /// <summary>
    /// The handler of one provider websocket message type. T is contravariant, so a handler for a
    /// base response type fits a derived one.
    /// </summary>
    public delegate void WebSocketMessageHandler<in T>(T data) where T : IWebSocketResponse;
}
