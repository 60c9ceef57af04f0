namespace Quasania.Core.DataProviders.Kucoin.Models.Response;

/// <summary>
/// A server a websocket token can be used on; the client connects to the addresses of
/// KucoinEndpoints.WebSocket and reads none of its fields.
/// </summary>
public class InstanceServer
{
}
