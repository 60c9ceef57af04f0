/*
 * Holds the state that BitGet websocket clients share: the owning BitGetClient, sockets indexed by
 * Guid, spot and perpetual lookups from a string key to a socket Guid, and a flat list of sockets.
 */
using System.Collections.Generic;
using System;
using System.Security.Authentication;
using Quasania.Core.DataProviders.BitGet;
using WebSocketSharp;

namespace Quasania.Core.DataProviders.BitGet.WebSockets
{
    public class AbstractBitGetWebSocketClient
    {
        protected readonly BitGetClient Client;
        protected Dictionary<Guid, BitGetWebSocket> ActiveWebSockets;
        protected Dictionary<string, Guid> SpotWebSockets;
        protected Dictionary<string, Guid> PerpWebSockets;
        protected List<BitGetWebSocket> AllSockets;
        protected SslProtocols SupportedProtocols => _supportedProtocols;
        private readonly SslProtocols _supportedProtocols = SslProtocols.Tls12;

        /// <summary>
        /// Creates every collection empty, so derived code can add entries without checking for
        /// null.
        /// </summary>
        public AbstractBitGetWebSocketClient(BitGetClient client)
        {
            Client = client;
            ActiveWebSockets = new Dictionary<Guid, BitGetWebSocket>();
            AllSockets = new List<BitGetWebSocket>();
            SpotWebSockets = new Dictionary<string, Guid>();
            PerpWebSockets = new Dictionary<string, Guid>();
        }
    }
}
