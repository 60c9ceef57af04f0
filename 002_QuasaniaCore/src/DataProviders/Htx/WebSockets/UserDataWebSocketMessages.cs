/*
 * Groups one typed handler for each HTX stream kind: trades, depth, spot and futures account,
 * spot, futures and trigger orders, positions, and connection status. Some payloads are wrapped in
 * BaseApiResponse or BaseCollectionResponse and others arrive bare, so each handler gets its
 * message in the shape its generic argument names. A handler that is never set stays null.
 */
using Quasania.Core.DataProviders.Htx.Models.WebSockets;
using Quasania.Core.DataProviders.Htx.Models.Response;

namespace Quasania.Core.DataProviders.Htx.WebSockets;

public class UserDataWebSocketMessages
{
    public WebSocketMessageHandler<HtxTradeUpdate> TradeMessageHandler { get; set; }

    public WebSocketMessageHandler<BaseApiResponse<HtxDepthTick>> DepthMessageHandler { get; set; }

    public WebSocketMessageHandler<HtxSpotAccountUpdate> SpotAccountMessageHandler { get; set; }

    public WebSocketMessageHandler<BaseCollectionResponse<HtxFutureAccountUpdate>> FutureAccountMessageHandler { get; set; }

    public WebSocketMessageHandler<BaseApiResponse<HtxSpotOrderUpdate>> SpotOrderMessageHandler { get; set; }

    public WebSocketMessageHandler<HtxFutureOrderUpdate> FutureOrderMessageHandler { get; set; }

    /// <summary>
    /// The trigger order type is taken from the Models.Response namespace.
    /// </summary>
    public WebSocketMessageHandler<BaseCollectionResponse<Models.Response.HtxFutureTriggerOrderUpdate>> FutureTriggerOrderMessageHandler { get; set; }

    public WebSocketMessageHandler<BaseCollectionResponse<HtxPositionUpdate>> PositionMessageHandler { get; set; }

    public WebSocketMessageHandler<HtxConnectionStatusResponse> ConnectionStatusHandler { get; set; }
}
