/*
 * Makes the HTX websocket client disposable: disposal closes each socket in AllSockets that is
 * still alive with a normal close status, then replaces AllSockets and ActiveWebSockets with new
 * empty collections.
 */
using WebSocketSharp;

namespace Quasania.Core.DataProviders.Htx.WebSockets;

public class DisposableHtxWebSocketClient(HtxClient htxClient) : AbstractHtxWebSocketClient(htxClient)
    , IDisposable
{
    public void Dispose()
    {
        Dispose(true);
        GC.SuppressFinalize(this);
    }

    protected virtual void Dispose(bool disposing)
    {
        if (!disposing)
        {
            return;
        }

        this.AllSockets.ForEach(a =>
        {
            if (a.IsAlive)
            {
                a.Close(CloseStatusCode.Normal);
            }
        });

        this.AllSockets = new List<HtxWebSocket>();

        this.ActiveWebSockets = new Dictionary<Guid, HtxWebSocket>();
    }
}
