/*
 * Groups the callbacks a BitGet websocket consumer can register, with one settable property per
 * message kind, each typed by its deserialized payload: public trade and order-book data, private
 * account, order, asset and cross-margin streams, and connection status. Every payload except
 * connection status is wrapped in BitGetResponse, so handlers get the action, the channel
 * arguments and a Data list. Properties that are never assigned stay null.
 */
using Quasania.Core.DataProviders.BitGet.WebSockets;
using Quasania.Core.DataProviders.BitGet.WebSockets.Response;

namespace Quasania.Core.DataProviders.BitGet
{
    public class UserDataWebSocketMessages
    {
        // Public
        public WebSocketMessageHandler<BitGetResponse<TradeResponseItem>> TradeMessageHandler { get; set; }
        /// <summary>
        /// Snapshot and update share the DepthResponse type, so which handler runs must depend on
        /// the message's action value, not on its type.
        /// </summary>
        public WebSocketMessageHandler<BitGetResponse<DepthResponse>> SnapshotMessageHandler { get; set; }
        public WebSocketMessageHandler<BitGetResponse<DepthResponse>> UpdateMessageHandler { get; set; }

        // Private - Account
        public WebSocketMessageHandler<BitGetResponse<PositionsResponseItem>> PositionsMessageHandler { get; set; }

        // Private - Orders
        public WebSocketMessageHandler<BitGetResponse<SpotOrderResponseItem>> SpotOrdersMessageHandler { get; set; }
        /// <summary>
        /// Spot and futures orders use separate item types, so each has its own handler.
        /// </summary>
        public WebSocketMessageHandler<BitGetResponse<FuturesOrderResponseItem>> FuturesOrdersMessageHandler { get; set; }
        public WebSocketMessageHandler<BitGetResponse<SpotPriceTriggeredOrderResponseItem>> SpotPriceTriggeredOrdersMessageHandler { get; set; }
        public WebSocketMessageHandler<BitGetResponse<FuturesPriceTriggeredOrderResponseItem>> FuturesPriceTriggeredOrdersMessageHandler { get; set; }

        // Private - Assets
        public WebSocketMessageHandler<BitGetResponse<SpotBalanceResponseItem>> SpotBalanceMessageHandler { get; set; }
        public WebSocketMessageHandler<BitGetResponse<FuturesBalanceResponseItem>> FuturesBalanceMessageHandler { get; set; }
        public WebSocketMessageHandler<BitGetResponse<MarginCrossBalanceResponseItem>> MarginCrossBalanceMessageHandler { get; set; }

        // Private - Borrow Margin
        public WebSocketMessageHandler<BitGetResponse<MarginCrossOrderResponseItem>> MarginCrossOrdersMessageHandler { get; set; }

        // Behaviour
        public WebSocketMessageHandler<BitGetConnectionStatusResponse> ConnectionStatusHandler { get; set; }
    }

}
