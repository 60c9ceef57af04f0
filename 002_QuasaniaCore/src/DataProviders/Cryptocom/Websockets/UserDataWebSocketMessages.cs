/*
 * Bundles a typed handler for each incoming WebSocket stream with a per-channel record of sent
 * requests. AssignIncomeMessageAssignment files a request under its channel in a concurrent
 * dictionary, and GetAssignment later reads the state filed for that channel, so the filing has to
 * happen before a lookup can find anything. The dictionary is the only state the two methods
 * share.
 */
using System;
using System.Collections.Concurrent;
using Quasania.Core.DataProviders.Common.WebSockets;
using Quasania.Core.DataProviders.Cryptocom.Models.WebSocket.Response;
using Quasania.Core.DataProviders.Cryptocom.Models.WebSockets.Response;
using Quasania.Core.DataProviders.Cryptocom.Models.WebSockets.Response.Base;

namespace Quasania.Core.DataProviders.Cryptocom.Websockets
{
    public class UserDataWebSocketMessages
    {
        public WebSocketMessageHandler<CryptocomAccountUpdateData> AccountUpdateMessageHandler { get; set; }
        public WebSocketMessageHandler<CryptocomTradeOrderData> OrderUpdateMessageHandler { get; set; }
        public WebSocketMessageHandler<CryptocomTradeOrderData> TradeUpdateMessageHandler { get; set; }
        public WebSocketMessageHandler<CryptocomResponse<CryptocomInstrumentResultBase<CryptocomTradeResponseItem>>> KlineMessageHandler { get; set; }
        public WebSocketMessageHandler<CryptocomResponse<CryptocomInstrumentResultBase<CryptocomTradeResponseItem>>> TradeMessageHandler { get; set; }
        public WebSocketMessageHandler<CryptocomResponse<CryptocomInstrumentResultBase<CryptocomBookSnapshotResponse>>> BookSnapshotMessageHandler { get; set; }
        public WebSocketMessageHandler<CryptocomResponse<CryptocomInstrumentResultBase<CryptocomBookUpdateResponse>>> BookUpdateMessageHandler { get; set; }
        public WebSocketMessageHandler<CryptocomResponse<CryptocomInstrumentResultBase<Models.Shared.BalanceResponse>>> BalanceMessageHandler { get; set; }
        public WebSocketMessageHandler<CryptocomResponse<CryptocomInstrumentResultBase<CryptocomPositionResponse>>> PositionsMessageHandler { get; set; }
        public WebSocketMessageHandler<CryptocomResponse<CryptocomInstrumentResultBase<Models.Shared.OpenOrder>>> OrdersMessageHandler { get; set; }

        public WebSocketMessageHandler<CryptocomConnectionStatusResponse> ConnectionStatusHandler { get; set; }

        /// <summary>
        /// Id of the signed-in socket the account streams come from.
        /// </summary>
        public Guid AccountConnectionId { get; set; }

        /// <summary>
        /// Keyed by each assignment's Channel; ConcurrentDictionary lets both methods be called
        /// from several threads without extra locking.
        /// </summary>
        private readonly ConcurrentDictionary<string, IncomeWebSocketMessageAssignment> _assignments = new();

        /// <summary>
        /// Files a sent request under its channel; a later request on the channel replaces it.
        /// </summary>
        public void AssignIncomeMessageAssignment(IncomeWebSocketMessageAssignment assignment)
        {
            // The indexer adds or overwrites: filing A and then B on the same channel leaves only
            // B, and a null Channel throws ArgumentNullException.
            _assignments[assignment.Channel] = assignment;
        }

        /// <summary>
        /// The state of the request filed under the channel; null when none is filed, unless
        /// createIfMissing asks for a new, not subscribed one.
        /// </summary>
        public IncomeWebSocketMessageAssignment.Assignment GetAssignment(string channel, bool createIfMissing = false)
        {
            // Returns the State of the filed assignment, not the assignment itself.
            if (_assignments.TryGetValue(channel, out var assignment))
            {
                return assignment.State;
            }

            // The new Assignment is not stored, so a later call without createIfMissing still
            // returns null for this channel.
            return createIfMissing ? new IncomeWebSocketMessageAssignment.Assignment() : null;
        }
    }
}
