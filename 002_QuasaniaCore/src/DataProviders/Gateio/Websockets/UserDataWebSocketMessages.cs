using System.Collections.Generic;
using Quasania.Core.DataProviders.GateIo.Websockets.Response;

namespace Quasania.Core.DataProviders.GateIo.Websockets
{
    /// <summary>
    /// Holds one handler per stream type; each property stays null until assigned.
    /// </summary>
    public class UserDataWebSocketMessages
    {
        /// <summary>
        /// The spot order stream payload is a list, so a single message can carry several orders.
        /// </summary>
        public GateIoWebSocketMessageHandler<GateIoWebSocketResponse<List<SpotOrderResponse>>>
            SpotOrderUpdateMessageHandler { get; set; }
        /// <summary>
        /// Unlike the other order streams, price-triggered spot orders arrive as a single object
        /// rather than a list.
        /// </summary>
        public GateIoWebSocketMessageHandler<GateIoWebSocketResponse<SpotPriceTriggeredOrderResponseWs>>
            SpotPriceTriggeredOrdersUpdateMessageHandler { get; set; }
        public GateIoWebSocketMessageHandler<GateIoWebSocketResponse<List<FutureOrderResponse>>> FuturesOrdersUpdateHandler
        { get; set; }
        public GateIoWebSocketMessageHandler<GateIoWebSocketResponse<List<FuturesAutoOrderResponse>>>
            FuturesAutoOrdersUpdateHandler
        { get; set; }
        public GateIoWebSocketMessageHandler<GateIoWebSocketResponse<List<FuturePositionsResponseItem>>>
            FuturesPositionsUpdateHandler
        { get; set; }
        public GateIoWebSocketMessageHandler<GateIoWebSocketResponse<List<SpotBalanceResponse>>>
            SpotBalanceUpdateMessageHandler
        { get; set; }
        public GateIoWebSocketMessageHandler<GateIoWebSocketResponse<SpotTradesResponse>>
            SpotTradeMessageHandler
        { get; set; }
        public GateIoWebSocketMessageHandler<GateIoWebSocketResponse<List<FutureTradesResponse>>>
            FutureTradeMessageHandler
        { get; set; }
        public GateIoWebSocketMessageHandler<GateIoWebSocketResponse<SpotOrderBookSnapshotResponse>>
            SpotBookSnapshotMessageHandler
        { get; set; }
        /// <summary>
        /// Legacy responses use a different envelope type than GateIoWebSocketResponse and need
        /// their own handlers.
        /// </summary>
        public GateIoWebSocketMessageHandler<GateIoLegacyWebSocketResponse<LegacySpotOrderBookSnapshot>>
            LegacySpotOrderBookSnapshotMessageHandler
        { get; set; }
        /// <summary>
        /// Legacy book updates are typed as object, so the handler has to interpret the payload
        /// itself.
        /// </summary>
        public GateIoWebSocketMessageHandler<GateIoLegacyWebSocketResponse<object>>
            LegacySpotOrderBookUpdateMessageHandler
        { get; set; }
        public GateIoWebSocketMessageHandler<GateIoWebSocketResponse<SpotOrderBookUpdateResponse>>
            SpotBookUpdateMessageHandler
        { get; set; }
        public GateIoWebSocketMessageHandler<GateIoWebSocketResponse<FutureOrderBookResponse>>
            FutureBookUpdateMessageHandler
        { get; set; }
    }
}
