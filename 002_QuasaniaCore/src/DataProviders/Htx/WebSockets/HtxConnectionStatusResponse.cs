/*
 * Websocket response describing a connection status change, with a message, socket type, optional
 * symbol information, event type and event time, delivered through ConnectionStatusHandler.
 */
using Quasania.Core.DataProviders.Common.Enums;
using Quasania.Core.DataProviders.Common.Models;

namespace Quasania.Core.DataProviders.Htx.WebSockets;

public class HtxConnectionStatusResponse : IWebSocketResponse
{
    public string Message { get; set; }
    public string SocketType { get; set; }
    public SymbolInfo? SymbolInfo { get; set; }
    public WebsocketConnectionStatus Status { get; set; }
    public string EventType { get; set; }
    public DateTime EventTime { get; set; }
}
