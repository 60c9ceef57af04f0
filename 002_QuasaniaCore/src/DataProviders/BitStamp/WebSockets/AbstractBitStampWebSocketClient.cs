/*
 * Holds the state shared by BitStamp WebSocket clients: the wrapped client, live sockets looked up
 * by Guid, separate string-to-Guid maps named Spot and Perp, and a plain list of all sockets. The
 * constructor creates every collection empty.
 */
using System;
using System.Collections.Generic;
using System.Security.Authentication;
using Quasania.Core.DataProviders;
using WebSocketSharp;

namespace Quasania.Core.DataProviders.BitStamp.WebSockets
{
    public class AbstractBitStampWebSocketClient
    {
        /// <summary>
        /// The encapsulated <see cref="BitStampClient" /> instance.
        /// </summary>
        protected readonly BitStampClient Client;
        protected Dictionary<Guid, BitStampWebSocket> ActiveWebSockets;
        protected Dictionary<string, Guid> SpotWebSockets;
        protected Dictionary<string, Guid> PerpWebSockets;
        protected List<BitStampWebSocket> AllSockets;

        /// <summary>
        /// Subclasses read this through SupportedProtocols, and being readonly it cannot change
        /// after construction.
        /// </summary>
        private readonly SslProtocols _supportedProtocols = SslProtocols.Tls12;

        protected SslProtocols SupportedProtocols => _supportedProtocols;

        /// <summary>
        /// Initializes a new instance of the <see cref="AbstractBitStampWebSocketClient" /> class.
        /// </summary>
        /// <param name="client">The <see cref="BitStampClient" /> instance.</param>
        public AbstractBitStampWebSocketClient(BitStampClient client)
        {
            Client = client;
            ActiveWebSockets = new Dictionary<Guid, BitStampWebSocket>();
            AllSockets = [];
            SpotWebSockets = [];
            PerpWebSockets = [];
        }
    }
}
