namespace Quasania.Core.DataProviders.BitGet.WebSockets
{
    /// <summary>
    /// Marks the exchange's stream client; nothing is called through it.
    /// </summary>
    public interface IBitGetWebSocketClient
    {
    }
}
