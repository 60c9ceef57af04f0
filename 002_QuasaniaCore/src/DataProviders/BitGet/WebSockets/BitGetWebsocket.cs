/*
 * WebSocketSharp socket that gets a new Guid at construction, which can be used as a lookup key.
 */
using System;
using WebSocketSharp;

namespace Quasania.Core.DataProviders.BitGet.WebSockets
{
    public class BitGetWebSocket : WebSocket
    {
        public Guid Id;
        public BitGetWebSocket(string url, params string[] protocols) : base(url, protocols)
        {
            Id = Guid.NewGuid();
        }
    }
}
