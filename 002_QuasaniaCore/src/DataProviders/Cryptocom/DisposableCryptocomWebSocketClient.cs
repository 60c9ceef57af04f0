using System;
using Quasania.Core.DataProviders.Cryptocom.Websockets;

namespace Quasania.Core.DataProviders.Cryptocom
{
    /// <summary>
    /// Adds IDisposable to the base client so it can be used in a using block. Construction is
    /// passed to the base.
    /// </summary>
    public class DisposableCryptocomWebSocketClient : AbstractCryptocomWebSocketClient
        , IDisposable, ICryptocomWebSocketClient
    {
        public DisposableCryptocomWebSocketClient(CryptocomClient cryptocomClient)
            : base(cryptocomClient)
        {
        }

        public void Dispose()
        {
        }
    }
}
