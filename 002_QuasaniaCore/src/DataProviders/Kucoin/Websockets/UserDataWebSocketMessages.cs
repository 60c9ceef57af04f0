using Quasania.Core.DataProviders.Kucoin.Models.WebSokcets;
using Quasania.Core.DataProviders.Kucoin.WebSockets;
using Quasania.Core.DataProviders.Kucoin.WebSockets.Interfaces;

namespace Quasania.Core.DataProviders.Kucoin.WebSockets
{
    /// <summary>
    /// One handler slot per stream kind. Each slot stays null until a caller assigns it.
    /// </summary>
    public class UserDataWebSocketMessages
    {
        /// <summary>
        /// This is a public field, not a property. Callers assign it directly, and it starts null
        /// like the others.
        /// </summary>
        public KucoinWebSocketMessageHandler<KucoinPrivateWebsocketResponse<StopOrderResponse>> StopOrdersMessageHandler;

        private KucoinWebSocketMessageHandler<KucoinOrderBookResponse<KucoinIncrementOrderBookInfo>> depthMessageHandler;
        /// <summary>
        /// Receives incremental book updates, not full snapshots. KucoinIncrementOrderBookInfo
        /// carries their sequence numbers.
        /// </summary>
        public KucoinWebSocketMessageHandler<KucoinOrderBookResponse<KucoinIncrementOrderBookInfo>> DepthMessageHandler
        {
            get => depthMessageHandler;
            set => depthMessageHandler = value;
        }

        private KucoinWebSocketMessageHandler<KucoinTradeResponse> tradeMessageHandler;
        public KucoinWebSocketMessageHandler<KucoinTradeResponse> TradeMessageHandler
        {
            get => tradeMessageHandler;
            set => tradeMessageHandler = value;
        }

        private KucoinWebSocketMessageHandler<KucoinPrivateWebsocketResponse<KucoinPositionResponse>> positionMessageHandler;
        /// <summary>
        /// Private account streams share the KucoinPrivateWebsocketResponse wrapper and differ only
        /// in payload type.
        /// </summary>
        public KucoinWebSocketMessageHandler<KucoinPrivateWebsocketResponse<KucoinPositionResponse>> PositionMessageHandler
        {
            get => positionMessageHandler;
            set => positionMessageHandler = value;
        }

        private KucoinWebSocketMessageHandler<KucoinPrivateWebsocketResponse<KucoinFutureBalanceResponse>> walletFutureMessageHandler;
        /// <summary>
        /// Futures and spot balances come through separate handlers, one for each payload type.
        /// </summary>
        public KucoinWebSocketMessageHandler<KucoinPrivateWebsocketResponse<KucoinFutureBalanceResponse>> WalletFutureMessageHandler
        {
            get => walletFutureMessageHandler;
            set => walletFutureMessageHandler = value;
        }

        private KucoinWebSocketMessageHandler<KucoinPrivateWebsocketResponse<KucoinSpotBalanceResponse>> walletSpotMessageHandler;
        public KucoinWebSocketMessageHandler<KucoinPrivateWebsocketResponse<KucoinSpotBalanceResponse>> WalletSpotMessageHandler
        {
            get => walletSpotMessageHandler;
            set => walletSpotMessageHandler = value;
        }

        private KucoinWebSocketMessageHandler<KucoinPrivateWebsocketResponse<OrderWebsocketResponse>> ordersMessageHandler;
        public KucoinWebSocketMessageHandler<KucoinPrivateWebsocketResponse<OrderWebsocketResponse>> OrdersMessageHandler
        {
            get => ordersMessageHandler;
            set => ordersMessageHandler = value;
        }

        private KucoinWebSocketMessageHandler<KucoinConnectionStatusResponse> connectionStatusHandler;
        /// <summary>
        /// Receives status notices produced for a socket rather than exchange market data.
        /// </summary>
        public KucoinWebSocketMessageHandler<KucoinConnectionStatusResponse> ConnectionStatusHandler
        {
            get => connectionStatusHandler;
            set => connectionStatusHandler = value;
        }
    }
}
