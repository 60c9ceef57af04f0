/*
 * Describes an outgoing socket request with an id, a method name, optional params and an optional
 * nonce; null params and nonce are left out of the serialized JSON.
 */
using Newtonsoft.Json;

namespace Quasania.Core.DataProviders.Kucoin.Models.WebSokcets;

public class WebsocketRequestPayload
{
    [JsonProperty("id")]
    public long Id { get; set; }

    [JsonProperty("method")]
    public string Method { get; set; }

    /// <summary>
    /// Параметры запроса в зависимости от метода
    /// </summary>
    [JsonProperty("params", NullValueHandling = NullValueHandling.Ignore)]
    public WebsocketRequestPayloadParams? Params { get; set; }

    [JsonProperty("nonce", NullValueHandling = NullValueHandling.Ignore)]
    public long? Nonce { get; set; }
}
