/*
 * Wraps an OKX depth message, holding the subscription arg, an action string and a list of
 * OkxDepthData, and is typed as IWebSocketResponse. MarketType is JsonIgnore, so it keeps its
 * default until code sets it after deserialization.
 */
namespace Quasania.Core.DataProviders.Okx.Models.WebSockets;

using Newtonsoft.Json;
using Quasania.Core.DataProviders.Okx.WebSockets;

public class OkxDepthResponse : IWebSocketResponse
{
    [JsonProperty("arg")]
    public OkxDepthArg? Arg { get; set; }

    [JsonProperty("action")]
    public string? Action { get; set; }
    
    [JsonProperty("data")]
    public List<OkxDepthData>? Data { get; set; }
}

public class OkxDepthArg
{
    [JsonProperty("channel")]
    public string? Channel { get; set; }

    [JsonProperty("instId")]
    public string? InstrumentId { get; set; }
    
    [JsonIgnore]
    public Enums.MarketType MarketType { get; set; }
}
