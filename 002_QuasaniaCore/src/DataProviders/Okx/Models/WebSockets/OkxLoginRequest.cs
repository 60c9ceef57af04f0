/*
 * Shapes an OKX WebSocket login message from an op string plus credential args. A null Id,
 * Passphrase or Sign is omitted from the JSON, a null ApiKey, Operation or Args is written as
 * null, and the long Timestamp is always written, as 0 if unset.
 */
namespace Quasania.Core.DataProviders.Okx.Models.WebSockets;

using Newtonsoft.Json;

public class OkxLoginRequest
{
    [JsonProperty("id", NullValueHandling = NullValueHandling.Ignore)]

    public string? Id { get; set; }

    [JsonProperty("op")]  
    public string? Operation { get; set; }

    [JsonProperty("args")]  
    public List<OkxLoginArg>? Args { get; set; }
}

public class OkxLoginArg
{
    [JsonProperty("apiKey")]
    public string? ApiKey { get; set; }

    [JsonProperty("passphrase", NullValueHandling = NullValueHandling.Ignore)]
    public string? Passphrase { get; set; }

    [JsonProperty("timestamp", NullValueHandling = NullValueHandling.Ignore)]
    public long Timestamp { get; set; }

    [JsonProperty("sign", NullValueHandling = NullValueHandling.Ignore)]
    public string? Sign { get; set; }
}
