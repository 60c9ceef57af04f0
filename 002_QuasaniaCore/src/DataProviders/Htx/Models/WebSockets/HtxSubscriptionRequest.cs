using Newtonsoft.Json;

namespace Quasania.Core.DataProviders.Htx.Models.WebSockets;

/// <summary>
/// A market channel (un)subscription: {"sub": channel, "id": ...} or {"unsub": channel, "id": ...}.
/// </summary>
public class HtxSubscriptionRequest
{
    [JsonProperty("sub", NullValueHandling = NullValueHandling.Ignore)]
    public string Subscription { get; set; }

    [JsonProperty("unsub", NullValueHandling = NullValueHandling.Ignore)]
    public string Unsubscription { get; set; }

    [JsonProperty("id")]
    public string Id { get; set; }
}
