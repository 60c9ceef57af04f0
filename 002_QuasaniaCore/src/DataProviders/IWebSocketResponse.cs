namespace Quasania.Core.DataProviders
{
    /// <summary>
    /// A message received on a provider's websocket; the providers' message handler delegates
    /// accept only these.
    /// </summary>
    public interface IWebSocketResponse
    {
    }
}
