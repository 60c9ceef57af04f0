/*
 * A websocket response that also carries a settable symbol string.
 */
namespace Quasania.Core.DataProviders.Kucoin.Models.WebSokcets.Interfaces
{
    public interface ISymbolWebSocketResponse : IWebSocketResponse
    {
        string Symbol { get; set; }
    }
}
