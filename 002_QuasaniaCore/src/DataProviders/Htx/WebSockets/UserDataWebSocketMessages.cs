using Quasania.Core.DataProviders.Htx.Models.WebSockets;
using Quasania.Core.DataProviders.Htx.Models.Response;

namespace Quasania.Core.DataProviders.Htx.WebSockets;

/// <summary>
/// One handler per stream message kind. Payload shapes differ: some are wrapped in BaseApiResponse,
/// some in BaseCollectionResponse, others bare, so each type argument must match its stream.
/// Unassigned handlers are null.
/// </summary>
public class UserDataWebSocketMessages
{
    public HtxWebSocketMessageHandler<HtxTradeUpdate> TradeMessageHandler { get; set; }

    public HtxWebSocketMessageHandler<BaseApiResponse<HtxDepthTick>> DepthMessageHandler { get; set; }

    public HtxWebSocketMessageHandler<HtxSpotAccountUpdate> SpotAccountMessageHandler { get; set; }

    public HtxWebSocketMessageHandler<BaseCollectionResponse<HtxFutureAccountUpdate>> FutureAccountMessageHandler { get; set; }

    public HtxWebSocketMessageHandler<BaseApiResponse<HtxSpotOrderUpdate>> SpotOrderMessageHandler { get; set; }

    public HtxWebSocketMessageHandler<HtxFutureOrderUpdate> FutureOrderMessageHandler { get; set; }

    public HtxWebSocketMessageHandler<BaseCollectionResponse<Models.Response.HtxFutureTriggerOrderUpdate>> FutureTriggerOrderMessageHandler { get; set; }

    public HtxWebSocketMessageHandler<BaseCollectionResponse<HtxPositionUpdate>> PositionMessageHandler { get; set; }

    public HtxWebSocketMessageHandler<HtxConnectionStatusResponse> ConnectionStatusHandler { get; set; }
}
