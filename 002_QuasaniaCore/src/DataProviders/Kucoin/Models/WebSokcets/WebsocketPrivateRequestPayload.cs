using Newtonsoft.Json;

namespace Quasania.Core.DataProviders.Kucoin.Models.WebSokcets;

/// <summary>
/// Adds credentials to the base request. Serialized as api_key and sig alongside the base fields.
/// </summary>
public class WebsocketPrivateRequestPayload : WebsocketRequestPayload
{
    /// <summary>
    /// Ключ API
    /// </summary>
    [JsonProperty("api_key")]
    public string ApiKey { get; set; }

    /// <summary>
    /// Подпись запроса
    /// </summary>
    [JsonProperty("sig")]
    public string Signature { get; set; }
}
