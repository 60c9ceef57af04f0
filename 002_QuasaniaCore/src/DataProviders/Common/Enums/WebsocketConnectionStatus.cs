namespace Quasania.Core.DataProviders.Common.Enums
{
    /// <summary>
    /// State of a provider websocket as reported by its client (the upper-case names are the
    /// exchanges' own wording).
    /// </summary>
    public enum WebsocketConnectionStatus
    {
        Connected,
        Disconnected,
        Error,
        CONNECTED,
        DISCONNECTED,
        ERROR,
        OPEN,
        ONLINE,
        CLOSED,
        FAILED
    }
}
