using Quasania.Core.DataProviders.BitStamp.Adapters;
using Quasania.Core.DataProviders.BitStamp.Models.Response;
using Quasania.Core.DataProviders.BitStamp.WebSockets.Response;
using Quasania.Core.DataProviders.Interfaces;

namespace Quasania.Core.DataProviders.BitStamp.WebSockets
{
    /// <summary>
    /// Holds one optional handler per user-data message kind. Every handler may be null, so a
    /// caller must check before invoking one.
    /// </summary>
    public class UserDataWebSocketMessages
    {
        private BitStampWebSocketMessageHandler<BitStampWebSocketResponseWrapper<TradesResponseItem>>? tradeMessageHandler;
        private BitStampWebSocketMessageHandler<BitStampWebSocketResponseWrapper<BitStampDepthResponse>>? depthMessageHandler;
        /// <summary>
        /// The created, changed and deleted handlers share one payload type. Only the property the
        /// handler is stored in tells the three events apart.
        /// </summary>
        private BitStampWebSocketMessageHandler<BitStampWebSocketResponseWrapper<BitStampOrderMessage>>? orderCreatedMessageHandler;
        private BitStampWebSocketMessageHandler<BitStampWebSocketResponseWrapper<BitStampOrderMessage>>? orderChangedMessageHandler;
        private BitStampWebSocketMessageHandler<BitStampWebSocketResponseWrapper<BitStampOrderMessage>>? orderDeletedMessageHandler;

        /// <summary>
        /// Receives trade events wrapped with their channel and event name. Null means trades have
        /// no handler.
        /// </summary>
        public BitStampWebSocketMessageHandler<BitStampWebSocketResponseWrapper<TradesResponseItem>>? TradeMessageHandler
        {
            get => this.tradeMessageHandler;
            set => this.tradeMessageHandler = value;
        }

        /// <summary>
        /// Receives order book depth events. Null means depth updates have no handler.
        /// </summary>
        public BitStampWebSocketMessageHandler<BitStampWebSocketResponseWrapper<BitStampDepthResponse>>? DepthMessageHandler
        {
            get => this.depthMessageHandler;
            set => this.depthMessageHandler = value;
        }

        public BitStampWebSocketMessageHandler<BitStampWebSocketResponseWrapper<BitStampOrderMessage>>? OrderCreatedMessageHandler
        {
            get => this.orderCreatedMessageHandler;
            set => this.orderCreatedMessageHandler = value;
        }

        public BitStampWebSocketMessageHandler<BitStampWebSocketResponseWrapper<BitStampOrderMessage>>? OrderChangedMessageHandler
        {
            get => this.orderChangedMessageHandler;
            set => this.orderChangedMessageHandler = value;
        }

        public BitStampWebSocketMessageHandler<BitStampWebSocketResponseWrapper<BitStampOrderMessage>>? OrderDeletedMessageHandler
        {
            get => this.orderDeletedMessageHandler;
            set => this.orderDeletedMessageHandler = value;
        }
    }
}
