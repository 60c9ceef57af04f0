using Quasania.Core.DataProviders.BitGet.WebSockets;
using Quasania.Core.DataProviders.BitGet.WebSockets.Response;

namespace Quasania.Core.DataProviders.BitGet
{
    /// <summary>
    /// Holds one optional callback per stream kind; any property left unset is null, so callers
    /// must check before invoking.
    /// </summary>
    public class UserDataWebSocketMessages
    {
        // Public
        public BitGetWebSocketMessageHandler<BitGetResponse<TradeResponseItem>> TradeMessageHandler { get; set; }
        /// <summary>
        /// Snapshot and Update share the DepthResponse shape; the Action field of the response
        /// tells them apart.
        /// </summary>
        public BitGetWebSocketMessageHandler<BitGetResponse<DepthResponse>> SnapshotMessageHandler { get; set; }
        public BitGetWebSocketMessageHandler<BitGetResponse<DepthResponse>> UpdateMessageHandler { get; set; }

        // Private - Account
        public BitGetWebSocketMessageHandler<BitGetResponse<PositionsResponseItem>> PositionsMessageHandler { get; set; }

        // Private - Orders
        public BitGetWebSocketMessageHandler<BitGetResponse<SpotOrderResponseItem>> SpotOrdersMessageHandler { get; set; }
        /// <summary>
        /// Spot and futures orders use separate item types, so each needs its own handler slot.
        /// </summary>
        public BitGetWebSocketMessageHandler<BitGetResponse<FuturesOrderResponseItem>> FuturesOrdersMessageHandler { get; set; }
        public BitGetWebSocketMessageHandler<BitGetResponse<SpotPriceTriggeredOrderResponseItem>> SpotPriceTriggeredOrdersMessageHandler { get; set; }
        public BitGetWebSocketMessageHandler<BitGetResponse<FuturesPriceTriggeredOrderResponseItem>> FuturesPriceTriggeredOrdersMessageHandler { get; set; }

        // Private - Assets
        public BitGetWebSocketMessageHandler<BitGetResponse<SpotBalanceResponseItem>> SpotBalanceMessageHandler { get; set; }
        /// <summary>
        /// Balances come in separate item types for spot, futures and cross margin.
        /// </summary>
        public BitGetWebSocketMessageHandler<BitGetResponse<FuturesBalanceResponseItem>> FuturesBalanceMessageHandler { get; set; }
        public BitGetWebSocketMessageHandler<BitGetResponse<MarginCrossBalanceResponseItem>> MarginCrossBalanceMessageHandler { get; set; }

        // Private - Borrow Margin
        public BitGetWebSocketMessageHandler<BitGetResponse<MarginCrossOrderResponseItem>> MarginCrossOrdersMessageHandler { get; set; }

        // Behaviour
        public BitGetWebSocketMessageHandler<BitGetConnectionStatusResponse> ConnectionStatusHandler { get; set; }
    }

}
