/*
 * Adds disposal to the Kucoin websocket client: disposing stops every running socket with a normal
 * close, then replaces the socket collections with empty ones.
 */
using System;
using System.Collections.Generic;

namespace Quasania.Core.DataProviders.Kucoin.WebSockets
{
    public class DisposableKucoinWebSocketClient : AbstractKucoinWebSocketClient, IDisposable, IKucoinWebSocketClient
    {
        public DisposableKucoinWebSocketClient(KucoinClient kucoinClient)
               : base(kucoinClient)
        { }


        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            // When called with false, nothing is released.
            if (!disposing)
                return;

            AllSockets.ForEach(a =>
            {
                if (a.IsRunning)
                    a.Stop(System.Net.WebSockets.WebSocketCloseStatus.NormalClosure, "客户端关闭");
            });

            // The fresh empty collections drop the stopped sockets, so a second Dispose finds
            // nothing to stop.
            AllSockets = new List<KucoinWebSocket>();
            ActiveWebSockets = new Dictionary<Guid, KucoinWebSocket>();
        }
    }
}
