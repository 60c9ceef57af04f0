/*
 * Keeps the open websocket connections of one client, each under a Guid handle. Each Connect
 * method builds a subscribe message for its channel. InitializeWebSocket then creates a
 * WebSocketInstance, which starts connecting in its constructor, and stores it under a new Guid
 * that the caller keeps in order to close it later. All access to the map goes through a lock that
 * is static and so shared by every instance of this class.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.WebSockets;
using Quasania.Core.Controllers;
using Quasania.Core.DataProviders.BitStamp.Models;
using Quasania.Core.DataProviders.BitStamp.Models.Response;
using Quasania.Core.DataProviders.BitStamp.WebSockets.Response;
using Websocket.Client;

namespace Quasania.Core.DataProviders.BitStamp.WebSockets
{
    public class DisposableBitStampWebSocketClient
    {
        private readonly BitStampClient CryptoClient;
        private string apiKey;
        private string apiSecret;

        /// <summary>
        /// Maps each Guid handle to its live connection. Entries are removed only by the close
        /// methods.
        /// </summary>
        private readonly Dictionary<Guid, WebSocketInstance> webSocketClients = new();

        /// <summary>
        /// Static, so opening or closing a socket in any client waits for the same lock.
        /// </summary>
        private static readonly object webSocketLock = new();

        public DisposableBitStampWebSocketClient(BitStampClient cryptoClient, string secretKey, string key)
        {
            this.CryptoClient = cryptoClient;
            apiSecret = secretKey;
            // A null key throws here, so sockets cannot be opened for a client whose configuration
            // carried no key.
            apiKey = key ?? throw new ArgumentNullException(nameof(key));
        }

        public Guid ConnectToTradesWebSocket(
            WebSocketMessageHandler<BitStampWebSocketResponseWrapper<TradesResponseItem>> callback,
            string symbol, bool isTestMode)
        {
            // Subscribes to "live_trades_" followed by the market symbol, for example
            // "live_trades_btcusd".
            return InitializeWebSocket('\0',
                new BitStampWebSocketMessage("TradesData",
                    new Dictionary<string, string[]> { { null, new[] { $"live_trades_{symbol}" } } }),
                callback, BitStampWebSocketURL.WEBSOCKET_V2);
        }

        public Guid ConnectToDepthWebSocket(UserDataWebSocketMessages messages, string symbol, bool isTestMode)
        {
            // Subscribes to "diff_order_book_" plus the symbol; OnDepthData takes the symbol back
            // out of each message's channel name.
            return InitializeWebSocket('\0',
                new BitStampWebSocketMessage("BitstampWebSocket",
                    new Dictionary<string, string[]> { { null, new[] { $"diff_order_book_{symbol}" } } }),
                messages.DepthMessageHandler, null, null, null, BitStampWebSocketURL.WEBSOCKET_V2);
        }

        public Guid ConnectToUserDataWebSocket(UserDataWebSocketMessages messages, bool isTestMode, long timestamp,
            string token = null, string userId = null)
        {
            // Registers all four handlers; the subscribe message has no channel data.
            return this.InitializeWebSocket('\0',
                new BitStampWebSocketMessage("UserData", null),
                messages.DepthMessageHandler,
                messages.OrderCreatedMessageHandler,
                messages.OrderChangedMessageHandler,
                messages.OrderDeletedMessageHandler,
                BitStampWebSocketURL.WEBSOCKET_V2);
        }

        private Guid InitializeWebSocket(char type, BitStampWebSocketMessage message,
            WebSocketMessageHandler<BitStampWebSocketResponseWrapper<TradesResponseItem>> callback,
            string url)
        {
            // The instance is created inside the lock, but its connect runs asynchronously, so the
            // Guid comes back before the connection is up.
            var guid = Guid.NewGuid();

            lock (webSocketLock)
            {
                this.webSocketClients.Add(guid,
                    new WebSocketInstance(this.CryptoClient, type, message, callback, GetWebSocketUrl(url),
                        apiKey, apiSecret));

                return guid;
            }
        }

        private Guid InitializeWebSocket(char type, BitStampWebSocketMessage message,
            WebSocketMessageHandler<BitStampWebSocketResponseWrapper<BitStampDepthResponse>> depthHandler,
            WebSocketMessageHandler<BitStampWebSocketResponseWrapper<BitStampOrderMessage>> orderCreatedHandler,
            WebSocketMessageHandler<BitStampWebSocketResponseWrapper<BitStampOrderMessage>> orderChangedHandler,
            WebSocketMessageHandler<BitStampWebSocketResponseWrapper<BitStampOrderMessage>> orderDeletedHandler,
            string url)
        {
            var guid = Guid.NewGuid();

            lock (webSocketLock)
            {
                this.webSocketClients.Add(guid,
                    new WebSocketInstance(this.CryptoClient, type, message, depthHandler, orderCreatedHandler,
                        orderChangedHandler, orderDeletedHandler, GetWebSocketUrl(url),
                        apiKey, apiSecret));

                return guid;
            }
        }

        /// <summary>
        /// Closes and forgets one connection; an unknown id does nothing. With reconnect set, the
        /// client's market data reconnect runs while the lock is still held.
        /// </summary>
        public void CloseWebSocketInstance(Guid id, bool reconnect = false)
        {
            lock (webSocketLock)
            {
                if (this.webSocketClients.ContainsKey(id))
                {
                    this.webSocketClients[id].Close();
                    this.webSocketClients.Remove(id);

                    if (reconnect)
                    {
                        this.CryptoClient.ReconnectToMarketDataWebSocket();
                    }
                }
            }
        }

        /// <summary>
        /// Closes every connection and empties the map. The Guids held by callers no longer refer
        /// to anything.
        /// </summary>
        public void CloseAllWebSocketInstances()
        {
            lock (webSocketLock)
            {
                foreach (var webSocketClient in this.webSocketClients)
                {
                    webSocketClient.Value.Close();
                }

                this.webSocketClients.Clear();
            }
        }

        /// <summary>
        /// Returns a copy of every key, taken under the lock. This method and
        /// GetUserDataWebSocketIdList return the same list, since the map holds both kinds of
        /// connection.
        /// </summary>
        public List<Guid> GetMarketDataWebSocketIdList()
        {
            List<Guid> result;

            lock (webSocketLock)
            {
                result = this.webSocketClients.Keys.ToList();
            }

            return result;
        }

        public List<Guid> GetUserDataWebSocketIdList()
        {
            List<Guid> result;

            lock (webSocketLock)
            {
                result = this.webSocketClients.Keys.ToList();
            }

            return result;
        }

        private static string GetWebSocketUrl(string url)
        {
            return string.Concat(url);
        }
    }
}
