/*
 * Groups the typed callbacks for one user-data socket, one for each message kind: trades, depth,
 * positions, account, orders, order amendments and connection status. Each is a settable
 * WebSocketMessageHandler of the matching response type. A handler that is never assigned stays
 * null, so code that invokes these must check for null first.
 */
using Quasania.Core.DataProviders.Okx.Models.WebSockets;

namespace Quasania.Core.DataProviders.Okx.WebSockets;

public class UserDataWebSocketMessages
{
    private WebSocketMessageHandler<OkxTradeResponse> _tradeMessageHandler;

    public WebSocketMessageHandler<OkxTradeResponse> TradeMessageHandler
    {
        get => _tradeMessageHandler;
        set => _tradeMessageHandler = value;
    }

    private WebSocketMessageHandler<OkxDepthResponse> _depthMessageHandler;

    public WebSocketMessageHandler<OkxDepthResponse> DepthMessageHandler
    {
        get => _depthMessageHandler;
        set => _depthMessageHandler = value;
    }

    private WebSocketMessageHandler<OkxPositionWebsocketResponse> _positionMessageHandler;

    public WebSocketMessageHandler<OkxPositionWebsocketResponse> PositionMessageHandler
    {
        get => _positionMessageHandler;
        set => _positionMessageHandler = value;
    }

    private WebSocketMessageHandler<OkxAccountResponse> _accountMessageHandler;

    public WebSocketMessageHandler<OkxAccountResponse> AccountMessageHandler
    {
        get => _accountMessageHandler;
        set => _accountMessageHandler = value;
    }

    private WebSocketMessageHandler<OkxOrderResponse> _ordersMessageHandler;

    public WebSocketMessageHandler<OkxOrderResponse> OrdersMessageHandler
    {
        get => _ordersMessageHandler;
        set => _ordersMessageHandler = value;
    }


    /// <summary>
    /// Shares OkxOrderResponse with OrdersMessageHandler, so the message type alone cannot choose
    /// between the two; whatever dispatches order messages decides which handler receives them.
    /// </summary>
    private WebSocketMessageHandler<OkxOrderResponse> _amendOrderMessageHandler;

    public WebSocketMessageHandler<OkxOrderResponse> AmendOrderMessageHandler
    {
        get => _amendOrderMessageHandler;
        set => _amendOrderMessageHandler = value;
    }

    /// <summary>
    /// Typed on the status object declared in OkxWebSocket.cs rather than on a feed payload model.
    /// </summary>
    private WebSocketMessageHandler<OkxConnectionStatusResponse> _connectionStatusHandler;

    public WebSocketMessageHandler<OkxConnectionStatusResponse> ConnectionStatusHandler
    {
        get => _connectionStatusHandler;
        set => _connectionStatusHandler = value;
    }
}
