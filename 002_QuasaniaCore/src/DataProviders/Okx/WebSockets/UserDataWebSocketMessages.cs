using Quasania.Core.DataProviders.Okx.Models.WebSockets;

namespace Quasania.Core.DataProviders.Okx.WebSockets;

/// <summary>
/// Holds one handler per stream message type; each stays null until assigned. Orders and amendments
/// share the OkxOrderResponse payload but have separate handlers.
/// </summary>
public class UserDataWebSocketMessages
{
    private OkxWebSocketMessageHandler<OkxTradeResponse> _tradeMessageHandler;

    public OkxWebSocketMessageHandler<OkxTradeResponse> TradeMessageHandler
    {
        get => _tradeMessageHandler;
        set => _tradeMessageHandler = value;
    }

    private OkxWebSocketMessageHandler<OkxDepthResponse> _depthMessageHandler;

    public OkxWebSocketMessageHandler<OkxDepthResponse> DepthMessageHandler
    {
        get => _depthMessageHandler;
        set => _depthMessageHandler = value;
    }

    private OkxWebSocketMessageHandler<OkxPositionWebsocketResponse> _positionMessageHandler;

    public OkxWebSocketMessageHandler<OkxPositionWebsocketResponse> PositionMessageHandler
    {
        get => _positionMessageHandler;
        set => _positionMessageHandler = value;
    }

    private OkxWebSocketMessageHandler<OkxAccountResponse> _accountMessageHandler;

    public OkxWebSocketMessageHandler<OkxAccountResponse> AccountMessageHandler
    {
        get => _accountMessageHandler;
        set => _accountMessageHandler = value;
    }

    private OkxWebSocketMessageHandler<OkxOrderResponse> _ordersMessageHandler;

    public OkxWebSocketMessageHandler<OkxOrderResponse> OrdersMessageHandler
    {
        get => _ordersMessageHandler;
        set => _ordersMessageHandler = value;
    }


    /// <summary>
    /// Same payload type as OrdersMessageHandler, so the property used, not the type, tells amend
    /// replies from order updates.
    /// </summary>
    private OkxWebSocketMessageHandler<OkxOrderResponse> _amendOrderMessageHandler;

    public OkxWebSocketMessageHandler<OkxOrderResponse> AmendOrderMessageHandler
    {
        get => _amendOrderMessageHandler;
        set => _amendOrderMessageHandler = value;
    }

    private OkxWebSocketMessageHandler<OkxConnectionStatusResponse> _connectionStatusHandler;

    public OkxWebSocketMessageHandler<OkxConnectionStatusResponse> ConnectionStatusHandler
    {
        get => _connectionStatusHandler;
        set => _connectionStatusHandler = value;
    }
}
