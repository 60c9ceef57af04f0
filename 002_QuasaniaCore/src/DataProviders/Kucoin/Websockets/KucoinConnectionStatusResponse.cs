/*
 * Holds a websocket connection status update (status, message, socket type, symbol, event type and
 * event time) and is passed to the connection status handler.
 */
using System;
using Quasania.Core.DataProviders.Common.Models;
using Quasania.Core.DataProviders.Common.Enums;

namespace Quasania.Core.DataProviders.Kucoin.WebSockets
{
    public class KucoinConnectionStatusResponse: IWebSocketResponse
    {
        public string Message { get; set; }

        public string SocketType { get; set; }
        public SymbolInfo SymbolInfo { get; set; }
        public WebsocketConnectionStatus Status { get; set; }

        public string EventType { get; set; }

        public DateTime EventTime { get; set; }
    }
}
