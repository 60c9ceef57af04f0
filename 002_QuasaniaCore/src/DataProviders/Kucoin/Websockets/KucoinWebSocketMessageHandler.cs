/*
 * Contravariant handler for one websocket message of any IWebSocketResponse type.
 */
using Quasania.Core.DataProviders.Kucoin.WebSockets.Interfaces;

namespace Quasania.Core.DataProviders.Kucoin.WebSockets
{
    public delegate void KucoinWebSocketMessageHandler<in T>(T data) where T : IWebSocketResponse;
}
