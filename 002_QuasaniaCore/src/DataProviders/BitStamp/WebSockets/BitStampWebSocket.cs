/*
 * Extends the WebSocketSharp socket with a Guid generated per instance, so sockets can be keyed by
 * it.
 */
using System;
using WebSocketSharp;

namespace Quasania.Core.DataProviders.BitStamp.WebSockets
{
    public class BitStampWebSocket : WebSocket
    {
        public Guid Id;

        public BitStampWebSocket(string url, params string[] protocols) : base(url, protocols)
        {
            Id = Guid.NewGuid();
        }
    }
}
