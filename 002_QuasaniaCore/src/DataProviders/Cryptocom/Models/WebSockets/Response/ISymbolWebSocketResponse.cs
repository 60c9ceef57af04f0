namespace Quasania.Core.DataProviders.Cryptocom.Models.WebSockets.Response
{
    /// <summary>
    /// Marks a websocket message that belongs to one symbol.
    /// </summary>
    public interface ISymbolWebSocketResponse
    {
    }
}
