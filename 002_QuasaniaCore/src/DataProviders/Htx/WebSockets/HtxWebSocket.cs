/*
 * A WebSocketSharp WebSocket subclass that carries a caller-supplied Guid, passing the URL and
 * subprotocols unchanged to the base constructor.
 */
using Newtonsoft.Json;
using WebSocketSharp;

namespace Quasania.Core.DataProviders.Htx.WebSockets;

public class HtxWebSocket : WebSocket
{
    [JsonProperty("id", NullValueHandling = NullValueHandling.Ignore)]
    public Guid Id { get; set; }

    public HtxWebSocket(string url, Guid id, params string[] protocols) : base(url, protocols)
    {
        this.Id = id;
    }
}
