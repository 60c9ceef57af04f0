/*
 * Reads one open conditional spot order from JSON with Newtonsoft; side and order type arrive as
 * strings and bind to the HtxOrderSide and HtxOrderType enums by member name.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Quasania.Core.DataProviders.Htx.Enums;

namespace Quasania.Core.DataProviders.Htx.Models.Response;

/// <summary>
/// An open conditional (algo) spot order. A buy market order is sized by OrderValue, any other by
/// OrderSize; LastActTime is in Unix milliseconds.
/// </summary>
public class HtxSpotStopOrder
{
    /// <summary>
    /// Not nullable, so a reply without accountId leaves it at 0 rather than null.
    /// </summary>
    [JsonProperty("accountId")]
    public long AccountId { get; set; }

    [JsonProperty("symbol")]
    public string Symbol { get; set; }

    [JsonProperty("clientOrderId")]
    public string ClientOrderId { get; set; }

    /// <summary>
    /// A side string matching no HtxOrderSide member makes deserialization fail instead of yielding
    /// a default.
    /// </summary>
    [JsonProperty("orderSide")]
    [JsonConverter(typeof(StringEnumConverter))]
    public HtxOrderSide OrderSide { get; set; }

    [JsonProperty("orderType")]
    [JsonConverter(typeof(StringEnumConverter))]
    public HtxOrderType OrderType { get; set; }

    [JsonProperty("timeInForce")]
    public string TimeInForce { get; set; }

    /// <summary>
    /// These stay null when the reply omits them or sends null, so a market order can lack
    /// OrderPrice.
    /// </summary>
    [JsonProperty("orderPrice")]
    public decimal? OrderPrice { get; set; }

    [JsonProperty("orderSize")]
    public decimal? OrderSize { get; set; }

    [JsonProperty("orderValue")]
    public decimal? OrderValue { get; set; }

    [JsonProperty("stopPrice")]
    public decimal? StopPrice { get; set; }

    [JsonProperty("orderStatus")]
    public string OrderStatus { get; set; }

    [JsonProperty("lastActTime")]
    public long LastActTime { get; set; }
}
