/*
 * An empty class usable wherever ISymbolWebSocketResponse or IWebSocketResponse is expected.
 */
namespace Quasania.Core.DataProviders.Cryptocom.Models.WebSockets.Response
{
    public class CryptocomTradeOrderData : ISymbolWebSocketResponse, IWebSocketResponse
    {
    }
}
