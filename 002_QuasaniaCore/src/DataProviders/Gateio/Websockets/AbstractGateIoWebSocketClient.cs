/*
 * Base for GateIo websocket clients: it keeps the GateIoClient and creates empty collections in
 * the constructor for subclasses to fill, with sockets looked up by Guid and separate Spot and
 * Perp maps from a string key to a Guid.
 */
using System;
using System.Collections.Generic;
using System.Security.Authentication;

namespace Quasania.Core.DataProviders.GateIo.Websockets
{
    public class AbstractGateIoWebSocketClient
    {
        /// <summary>
        /// Only TLS 1.2 is offered, and the property has no setter.
        /// </summary>
        protected SslProtocols SupportedProtocols { get; } = SslProtocols.Tls12;

        protected readonly GateIoClient Client;

        protected Dictionary<Guid, GateIoWebSocket> ActiveWebSockets;

        protected Dictionary<string, Guid> SpotWebSockets;

        protected Dictionary<string, Guid> PerpWebSockets;

        protected List<GateIoWebSocket> AllSockets;

        public AbstractGateIoWebSocketClient(GateIoClient client)
        {
            this.Client = client;
            this.ActiveWebSockets = new Dictionary<Guid, GateIoWebSocket>();
            this.AllSockets = new List<GateIoWebSocket>();
            this.SpotWebSockets = new Dictionary<string, Guid>();
            this.PerpWebSockets = new Dictionary<string, Guid>();
        }
    }
}
