/*
 * Carries one open spot or margin order as Newtonsoft.Json reads it. Type and side are parsed by
 * name into the exchange's enums through StringEnumConverter, while price and size keep the
 * exchange's text.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Quasania.Core.DataProviders.Kucoin.Enums;

namespace Quasania.Core.DataProviders.Kucoin.Models.Response;

/// <summary>
/// An open spot or margin order; size and price stay text.
/// </summary>
public class OpenOrderResponseSpot
{
    [JsonProperty("id")]
    public string Id { get; set; }

    [JsonProperty("symbol")]
    public string Symbol { get; set; }

    /// <summary>
    /// StringEnumConverter matches the sent name to a KucoinOrderType member, and a name with no
    /// matching member makes deserialization throw.
    /// </summary>
    [JsonProperty("type")]
    [JsonConverter(typeof(StringEnumConverter))]
    public KucoinOrderType Type { get; set; }

    [JsonProperty("side")]
    [JsonConverter(typeof(StringEnumConverter))]
    public KucoinOrderSide Side { get; set; }

    [JsonProperty("price")]
    public string Price { get; set; }

    [JsonProperty("size")]
    public string Size { get; set; }

    [JsonProperty("clientOid")]
    public string ClientOrderId { get; set; }

    /// <summary>
    /// TradeType is kept as raw text, so spot and margin orders are told apart only by comparing
    /// this string.
    /// </summary>
    [JsonProperty("tradeType")]
    public string TradeType { get; set; }

    /// <summary>
    /// Milliseconds since the Unix epoch.
    /// </summary>
    [JsonProperty("createdAt")]
    public long CreatedAt { get; set; }

    [JsonProperty("active")]
    public bool Active { get; set; }

    [JsonProperty("cancelExist")]
    public bool CancelExist { get; set; }
}
