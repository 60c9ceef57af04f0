/*
 * Maps a stop-order socket event from JSON: both prices become nullable doubles through
 * StringToDoubleConverter, while size and stop stay raw strings; enum fields are read by name
 * through StringEnumConverter.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Quasania.Core.DataProviders.Common.Converters;
using Quasania.Core.DataProviders.Kucoin.Enums;

namespace Quasania.Core.DataProviders.Kucoin.Models.WebSokcets;

public class StopOrderResponse
{
    [JsonProperty("orderId")]
    public string OrderId { get; set; }

    [JsonProperty("orderPrice")]
    [JsonConverter(typeof(StringToDoubleConverter))]
    public double? OrderPrice { get; set; }

    [JsonProperty("orderType")]
    public string OrderType { get; set; }

    /// <summary>
    /// Non-nullable, so a missing side leaves the enum's default member rather than null.
    /// </summary>
    [JsonProperty("side")]
    [JsonConverter(typeof(StringEnumConverter))]
    public KucoinOrderSide Side { get; set; }

    [JsonProperty("size")]
    public string Size { get; set; }

    [JsonProperty("stop")]
    public string Stop { get; set; }

    [JsonProperty("stopPrice")]
    [JsonConverter(typeof(StringToDoubleConverter))]
    public double? StopPrice { get; set; }

    /// <summary>
    /// NullValueHandling.Ignore skips an explicit JSON null, so the property keeps its initial
    /// null.
    /// </summary>
    [JsonProperty("stopPriceType", NullValueHandling = NullValueHandling.Ignore)]
    public string? StopPriceType { get; set; }

    [JsonProperty("symbol")]
    public string Symbol { get; set; }

    [JsonProperty("tradeType", NullValueHandling = NullValueHandling.Ignore)]
    public string? TradeType { get; set; }

    [JsonProperty("marginMode", NullValueHandling = NullValueHandling.Ignore)]
    public string? MarginMode { get; set; }

    /// <summary>
    /// Uses the same KucoinWebsocketOrderType enum as the regular order events.
    /// </summary>
    [JsonProperty("type")]
    [JsonConverter(typeof(StringEnumConverter))]
    public KucoinWebsocketOrderType Type { get; set; }

    /// <summary>
    /// createdAt and ts are plain longs, so a missing value reads as 0.
    /// </summary>
    [JsonProperty("createdAt")]
    public long CreatedAt { get; set; }

    [JsonProperty("ts")]
    public long Timestamp { get; set; }
}
