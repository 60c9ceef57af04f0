/*
 * A WebSocketSharp WebSocket that gets a fresh random Guid Id on construction, giving each socket
 * its own key.
 */
using System;
using WebSocketSharp;

namespace Quasania.Core.DataProviders.GateIo.Websockets
{
    public class GateIoWebSocket : WebSocket
    {
        public Guid Id;

        public GateIoWebSocket(string url, params string[] protocols) : base(url, protocols)
        {
            this.Id = Guid.NewGuid();
        }
    }
}
