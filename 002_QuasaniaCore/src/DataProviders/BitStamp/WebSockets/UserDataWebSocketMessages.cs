/*
 * Holds one optional handler for each kind of WebSocket message: trades, depth, order created,
 * order changed and order deleted. Each handler is typed by the wrapped payload it accepts. A null
 * property means no handler is set for that kind. The three order handlers share the same payload
 * type, so the type alone cannot say which one a message belongs to.
 */
using Quasania.Core.DataProviders.BitStamp.Models.Response;
using Quasania.Core.DataProviders.BitStamp.WebSockets.Response;
using Quasania.Core.DataProviders.Interfaces;

namespace Quasania.Core.DataProviders.BitStamp.WebSockets
{
    public class UserDataWebSocketMessages
    {
        /// <summary>
        /// Each setter replaces the stored handler outright. Assigning a new one drops the previous
        /// one, and assigning null clears it.
        /// </summary>
        private WebSocketMessageHandler<BitStampWebSocketResponseWrapper<TradesResponseItem>>? tradeMessageHandler;
        private WebSocketMessageHandler<BitStampWebSocketResponseWrapper<BitStampDepthResponse>>? depthMessageHandler;
        private WebSocketMessageHandler<BitStampWebSocketResponseWrapper<BitStampOrderMessage>>? orderCreatedMessageHandler;
        private WebSocketMessageHandler<BitStampWebSocketResponseWrapper<BitStampOrderMessage>>? orderChangedMessageHandler;
        private WebSocketMessageHandler<BitStampWebSocketResponseWrapper<BitStampOrderMessage>>? orderDeletedMessageHandler;

        public WebSocketMessageHandler<BitStampWebSocketResponseWrapper<TradesResponseItem>>? TradeMessageHandler
        {
            get => this.tradeMessageHandler;
            set => this.tradeMessageHandler = value;
        }

        public WebSocketMessageHandler<BitStampWebSocketResponseWrapper<BitStampDepthResponse>>? DepthMessageHandler
        {
            get => this.depthMessageHandler;
            set => this.depthMessageHandler = value;
        }

        /// <summary>
        /// OrderCreated, OrderChanged and OrderDeleted all take a BitStampOrderMessage wrapper.
        /// Code that dispatches to them must tell them apart by something other than the payload
        /// type, such as the wrapper's Event or Channel.
        /// </summary>
        public WebSocketMessageHandler<BitStampWebSocketResponseWrapper<BitStampOrderMessage>>? OrderCreatedMessageHandler
        {
            get => this.orderCreatedMessageHandler;
            set => this.orderCreatedMessageHandler = value;
        }

        public WebSocketMessageHandler<BitStampWebSocketResponseWrapper<BitStampOrderMessage>>? OrderChangedMessageHandler
        {
            get => this.orderChangedMessageHandler;
            set => this.orderChangedMessageHandler = value;
        }

        public WebSocketMessageHandler<BitStampWebSocketResponseWrapper<BitStampOrderMessage>>? OrderDeletedMessageHandler
        {
            get => this.orderDeletedMessageHandler;
            set => this.orderDeletedMessageHandler = value;
        }
    }
}
