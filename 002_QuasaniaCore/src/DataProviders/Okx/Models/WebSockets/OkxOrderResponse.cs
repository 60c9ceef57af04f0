/*
 * Wraps an OKX order channel message, holding the subscription arg (channel, instrument type and
 * id, uid) and a list of OkxOrderData, and is typed as IWebSocketResponse. MarketType is excluded
 * from JSON, so it keeps the enum default unless code sets it after deserialization.
 */
namespace Quasania.Core.DataProviders.Okx.Models.WebSockets;

using Newtonsoft.Json;
using Quasania.Core.DataProviders.Okx.WebSockets;

public class OkxOrderResponse : IWebSocketResponse
{
    [JsonProperty("arg")]
    public OkxOrderArg? Arg { get; set; }
   
    [JsonProperty("data")]
    public List<OkxOrderData>? Data { get; set; }
}

public class OkxOrderArg
{
    [JsonProperty("channel")]
    public string? Channel { get; set; }
    
    [JsonProperty("instType")]
    public string? InstrumentType { get; set; }
    
    [JsonProperty("instId")]
    public string? InstrumentId { get; set; }
    
    [JsonProperty("uid")]
    public string? Uid { get; set; }
    
    [JsonIgnore]
    public Enums.MarketType MarketType { get; set; }
}
