namespace Quasania.Core.DataProviders.Okx.WebSockets
{
    /// <summary>
    /// T is contravariant, so a handler for a base response type fits a derived one.
    /// </summary>
    public delegate void OkxWebSocketMessageHandler<in T>(T data) where T : IWebSocketResponse;
}
