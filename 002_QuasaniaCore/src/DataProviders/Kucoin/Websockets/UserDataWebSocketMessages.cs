/*
 * Groups the handlers that receive parsed Kucoin websocket messages, one slot per message kind:
 * stop orders, order book depth, trades, positions, futures and spot wallets, orders and
 * connection status. Each slot is a WebSocketMessageHandler typed to its response, so a consumer
 * assigns only the handlers it needs and leaves the rest null.
 */
using Quasania.Core.DataProviders.Kucoin.Models.WebSokcets;
using Quasania.Core.DataProviders.Kucoin.WebSockets;

namespace Quasania.Core.DataProviders.Kucoin.WebSockets
{
    public class UserDataWebSocketMessages
    {
        /// <summary>
        /// Unlike the other handlers, this one is a public field, not a property, so code that
        /// finds handlers by reflecting over properties will not see it.
        /// </summary>
        public WebSocketMessageHandler<KucoinPrivateWebsocketResponse<StopOrderResponse>> StopOrdersMessageHandler;

        /// <summary>
        /// Depth updates arrive as KucoinIncrementOrderBookInfo, so a handler may get a single
        /// Change, a Changes batch or both, and must check which is set.
        /// </summary>
        private WebSocketMessageHandler<KucoinOrderBookResponse<KucoinIncrementOrderBookInfo>> depthMessageHandler;
        public WebSocketMessageHandler<KucoinOrderBookResponse<KucoinIncrementOrderBookInfo>> DepthMessageHandler
        {
            get => depthMessageHandler;
            set => depthMessageHandler = value;
        }

        /// <summary>
        /// Trade messages use KucoinTradeResponse directly; they are not wrapped in
        /// KucoinPrivateWebsocketResponse as position, wallet and order messages are.
        /// </summary>
        private WebSocketMessageHandler<KucoinTradeResponse> tradeMessageHandler;
        public WebSocketMessageHandler<KucoinTradeResponse> TradeMessageHandler
        {
            get => tradeMessageHandler;
            set => tradeMessageHandler = value;
        }

        private WebSocketMessageHandler<KucoinPrivateWebsocketResponse<KucoinPositionResponse>> positionMessageHandler;
        public WebSocketMessageHandler<KucoinPrivateWebsocketResponse<KucoinPositionResponse>> PositionMessageHandler
        {
            get => positionMessageHandler;
            set => positionMessageHandler = value;
        }

        /// <summary>
        /// Futures and spot balances have separate response types and handlers, so a consumer that
        /// wants both must assign both.
        /// </summary>
        private WebSocketMessageHandler<KucoinPrivateWebsocketResponse<KucoinFutureBalanceResponse>> walletFutureMessageHandler;
        public WebSocketMessageHandler<KucoinPrivateWebsocketResponse<KucoinFutureBalanceResponse>> WalletFutureMessageHandler
        {
            get => walletFutureMessageHandler;
            set => walletFutureMessageHandler = value;
        }

        private WebSocketMessageHandler<KucoinPrivateWebsocketResponse<KucoinSpotBalanceResponse>> walletSpotMessageHandler;
        public WebSocketMessageHandler<KucoinPrivateWebsocketResponse<KucoinSpotBalanceResponse>> WalletSpotMessageHandler
        {
            get => walletSpotMessageHandler;
            set => walletSpotMessageHandler = value;
        }

        private WebSocketMessageHandler<KucoinPrivateWebsocketResponse<OrderWebsocketResponse>> ordersMessageHandler;
        public WebSocketMessageHandler<KucoinPrivateWebsocketResponse<OrderWebsocketResponse>> OrdersMessageHandler
        {
            get => ordersMessageHandler;
            set => ordersMessageHandler = value;
        }

        /// <summary>
        /// Connection status uses KucoinConnectionStatusResponse, which carries status, message and
        /// time rather than market data.
        /// </summary>
        private WebSocketMessageHandler<KucoinConnectionStatusResponse> connectionStatusHandler;
        public WebSocketMessageHandler<KucoinConnectionStatusResponse> ConnectionStatusHandler
        {
            get => connectionStatusHandler;
            set => connectionStatusHandler = value;
        }
    }
}
