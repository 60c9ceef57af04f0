/*
 * Carries a connection status report as a WebSocket response: a status value from the shared enum,
 * plus an optional message, code and symbol details.
 */
using Quasania.Core.DataProviders.Common.Enums;
using Quasania.Core.DataProviders.Common.Models;

namespace Quasania.Core.DataProviders.Cryptocom.Models.WebSocket.Response
{
    public class CryptocomConnectionStatusResponse : IWebSocketResponse
    {
        public string? Message { get; set; }
        public SymbolInfo? SymbolInfo { get; set; }
        public WebsocketConnectionStatus Status { get; set; }
        public string? Code { get; set; }
    }
}
