/*
 * Holds optional arguments for a socket request; every property ignores nulls, so serialization
 * writes only the fields a given method sets, such as channels alone for a subscription.
 */
using Newtonsoft.Json;

namespace Quasania.Core.DataProviders.Kucoin.Models.WebSokcets;

/// <summary>
/// BookUpdateFrequency is an int?, so an unset frequency is omitted rather than sent as 0.
/// </summary>
public class WebsocketRequestPayloadParams
{
    /// <summary>
    /// Массив каналов для подписки/отписки 
    /// </summary>
    [JsonProperty("channels", NullValueHandling = NullValueHandling.Ignore)]
    public List<string>? Channels { get; set; }

    /// <summary>
    /// Область применения аутентификации
    /// </summary>
    [JsonProperty("scope", NullValueHandling = NullValueHandling.Ignore)]
    public string Scope { get; set; }

    /// <summary>
    /// book_subscription_type
    /// </summary>
    [JsonProperty("book_subscription_type", NullValueHandling = NullValueHandling.Ignore)]
    public string BookSubscriptionType { get; set; }

    /// <summary>
    /// book_update_frequency
    /// </summary>
    [JsonProperty("book_update_frequency", NullValueHandling = NullValueHandling.Ignore)]
    public int? BookUpdateFrequency { get; set; }
}
