/*
 * Makes the OKX WebSocket client disposable. Disposing closes every live socket with a normal
 * close code, then resets the base class's socket list and id map to new empty collections.
 */
using System;
using System.Collections.Generic;

namespace Quasania.Core.DataProviders.Okx.WebSockets;

/// <summary>
/// Okx WebSocket Client
/// </summary>
public class DisposableOkxWebSocketClient : AbstractOkxWebSocketClient, IDisposable
{
    public DisposableOkxWebSocketClient(OkxClient okxClient) : base(okxClient)
    {
    }

    public void Dispose()
    {
        Dispose(true);
        GC.SuppressFinalize(this);
    }

    protected virtual void Dispose(bool disposing)
    {
        // When disposing is false, nothing is released.
        if (!disposing)
            return;

        AllSockets.ForEach(a =>
        {
            if (a.IsAlive)
            {
                a.Close(WebSocketSharp.CloseStatusCode.Normal);
            }
        });

        AllSockets = new List<OkxWebSocket>();
        ActiveWebSockets = new Dictionary<Guid, OkxWebSocket>();
    }
}
