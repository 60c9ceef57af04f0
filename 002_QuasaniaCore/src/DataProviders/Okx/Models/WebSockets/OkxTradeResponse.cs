namespace Quasania.Core.DataProviders.Okx.Models.WebSockets;

using Newtonsoft.Json;

/// <summary>
/// Trades channel message; Data holds the trades of one push.
/// </summary>
public class OkxTradeResponse : IWebSocketResponse
{
    [JsonProperty("data")]
    public List<OkxTradeData>? Data { get; set; }
}
