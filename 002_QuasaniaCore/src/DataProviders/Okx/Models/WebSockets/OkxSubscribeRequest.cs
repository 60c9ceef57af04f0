namespace Quasania.Core.DataProviders.Okx.Models.WebSockets;

using Newtonsoft.Json;

/// <summary>
/// A subscribe or unsubscribe message sent over the socket; Id is left out of the JSON when null.
/// </summary>
public class OkxSubscribeRequest
{
    [JsonProperty("id", NullValueHandling = NullValueHandling.Ignore)]
    public string? Id { get; set; }

    [JsonProperty("op")]
    public string? Operation { get; set; }

    [JsonProperty("args")]
    public List<OkxSubscribeArg>? Args { get; set; }
}
