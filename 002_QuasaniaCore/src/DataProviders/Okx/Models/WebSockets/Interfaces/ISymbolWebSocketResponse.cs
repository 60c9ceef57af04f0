/*
 * Websocket response that adds a settable symbol string to IWebSocketResponse.
 */
using Quasania.Core.DataProviders.Okx.WebSockets;

namespace Quasania.Core.DataProviders.Okx.Models.WebSockets.Interfaces
{
    public interface ISymbolWebSocketResponse : IWebSocketResponse
    {
        string Symbol { get; set; }
    }
}
