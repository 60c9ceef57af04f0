using Newtonsoft.Json;

namespace Quasania.Core.DataProviders.Htx.Models.WebSockets;

/// <summary>
/// Login message of the private spot stream: {"action": "req", "ch": "auth", "params": {...}}.
/// </summary>
public class HtxSpotAuthPayload
{
    [JsonProperty("action")]
    public string Action { get; set; }

    [JsonProperty("ch")]
    public string Ch { get; set; }

    [JsonProperty("params")]
    public HtxSpotAuthParams Params { get; set; }
}
