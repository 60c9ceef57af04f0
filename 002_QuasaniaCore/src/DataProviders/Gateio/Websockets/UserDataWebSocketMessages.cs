/*
 * Groups the typed handlers a consumer can set, one per kind of websocket message, with each
 * generic argument naming the payload type that handler receives. All are plain settable
 * properties that stay null until assigned, so code that dispatches to them has to handle an unset
 * handler. Most wrap the payload in GateIoWebSocketResponse, while the two legacy spot order book
 * handlers use GateIoLegacyWebSocketResponse.
 */
using System.Collections.Generic;
using Quasania.Core.DataProviders.GateIo.Websockets.Response;

namespace Quasania.Core.DataProviders.GateIo.Websockets
{
    public class UserDataWebSocketMessages
    {
        /// <summary>
        /// Spot order updates carry a list, whereas spot price-triggered order updates carry a
        /// single object.
        /// </summary>
        public WebSocketMessageHandler<GateIoWebSocketResponse<List<SpotOrderResponse>>>
            SpotOrderUpdateMessageHandler { get; set; }
        public WebSocketMessageHandler<GateIoWebSocketResponse<SpotPriceTriggeredOrderResponseWs>>
            SpotPriceTriggeredOrdersUpdateMessageHandler { get; set; }
        public WebSocketMessageHandler<GateIoWebSocketResponse<List<FutureOrderResponse>>> FuturesOrdersUpdateHandler
        { get; set; }
        public WebSocketMessageHandler<GateIoWebSocketResponse<List<FuturesAutoOrderResponse>>>
            FuturesAutoOrdersUpdateHandler
        { get; set; }
        public WebSocketMessageHandler<GateIoWebSocketResponse<List<FuturePositionsResponseItem>>>
            FuturesPositionsUpdateHandler
        { get; set; }
        public WebSocketMessageHandler<GateIoWebSocketResponse<List<SpotBalanceResponse>>>
            SpotBalanceUpdateMessageHandler
        { get; set; }
        /// <summary>
        /// Spot trades arrive as a single object, futures trades as a list.
        /// </summary>
        public WebSocketMessageHandler<GateIoWebSocketResponse<SpotTradesResponse>>
            SpotTradeMessageHandler
        { get; set; }
        public WebSocketMessageHandler<GateIoWebSocketResponse<List<FutureTradesResponse>>>
            FutureTradeMessageHandler
        { get; set; }
        /// <summary>
        /// Snapshots and incremental updates of the spot book go to separate handlers,
        /// SpotBookSnapshotMessageHandler and SpotBookUpdateMessageHandler.
        /// </summary>
        public WebSocketMessageHandler<GateIoWebSocketResponse<SpotOrderBookSnapshotResponse>>
            SpotBookSnapshotMessageHandler
        { get; set; }
        public WebSocketMessageHandler<GateIoLegacyWebSocketResponse<LegacySpotOrderBookSnapshot>>
            LegacySpotOrderBookSnapshotMessageHandler
        { get; set; }
        /// <summary>
        /// The payload is typed as object, so Newtonsoft leaves the update body as an untyped token
        /// for the handler to interpret.
        /// </summary>
        public WebSocketMessageHandler<GateIoLegacyWebSocketResponse<object>>
            LegacySpotOrderBookUpdateMessageHandler
        { get; set; }
        public WebSocketMessageHandler<GateIoWebSocketResponse<SpotOrderBookUpdateResponse>>
            SpotBookUpdateMessageHandler
        { get; set; }
        /// <summary>
        /// Receives the FutureOrderBookResponse payload.
        /// </summary>
        public WebSocketMessageHandler<GateIoWebSocketResponse<FutureOrderBookResponse>>
            FutureBookUpdateMessageHandler
        { get; set; }
    }
}
