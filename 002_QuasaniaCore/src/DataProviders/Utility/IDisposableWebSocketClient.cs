namespace Quasania.Core.DataProviders.Utility;

/// <summary>
/// A provider's websocket client that owns and disposes its sockets
/// (DisposableBitStampWebSocketClient). Nothing calls a client through this interface, so it
/// declares no members.
/// </summary>
public interface IDisposableWebSocketClient
{
}
