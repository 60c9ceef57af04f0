/*
 * Extends the WebSocketSharp socket with a per-instance Guid so that each connection can be told
 * apart.
 */
using System;
using WebSocketSharp;

namespace Quasania.Core.DataProviders.Cryptocom.Websockets
{
    public class CryptocomWebSocket : WebSocket
    {
        public Guid Id;
        public CryptocomWebSocket(string url,  params string[] protocols) : base(url, protocols)
        {
            Id = Guid.NewGuid();
        }
    }
}
