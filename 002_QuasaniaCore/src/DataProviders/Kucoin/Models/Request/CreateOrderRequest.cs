/*
 * Maps an order's fields to the exchange's JSON names for Newtonsoft.Json.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Quasania.Core.DataProviders.Kucoin.Enums;

namespace Quasania.Core.DataProviders.Kucoin.Models.Request;

/// <summary>
/// The body of a new order. Type is the market the order goes to and picks the address; the
/// order's own type is sent as "type". Unset values are left out.
/// </summary>
[JsonObject(ItemNullValueHandling = NullValueHandling.Ignore)]
public class CreateOrderRequest
{
    /// <summary>
    /// Never appears in the JSON body.
    /// </summary>
    [JsonIgnore]
    public KucoinMarketType Type { get; set; }

    [JsonProperty("clientOid")]
    public string ClientOid { get; set; }

    [JsonProperty("symbol")]
    public string Symbol { get; set; }

    /// <summary>
    /// Side and OrderType are not nullable, so null handling never drops them; an unset one is
    /// written as its enum's default member name.
    /// </summary>
    [JsonProperty("side")]
    [JsonConverter(typeof(StringEnumConverter))]
    public KucoinOrderSide Side { get; set; }

    [JsonProperty("type")]
    [JsonConverter(typeof(StringEnumConverter))]
    public KucoinOrderType OrderType { get; set; }

    /// <summary>
    /// Nullable values are dropped when null. A limit order that sets only ClientOid, Symbol, Side,
    /// OrderType, Price 100 and Size 2 serializes to exactly those six keys.
    /// </summary>
    [JsonProperty("price")]
    public double? Price { get; set; }

    [JsonProperty("size")]
    public double? Size { get; set; }

    [JsonProperty("qty")]
    public double? Qty { get; set; }

    [JsonProperty("funds")]
    public double? Funds { get; set; }

    [JsonProperty("timeInForce")]
    [JsonConverter(typeof(StringEnumConverter))]
    public KucoinTimeInForce? TimeInForce { get; set; }

    [JsonProperty("postOnly")]
    public bool? PostOnly { get; set; }

    [JsonProperty("stop")]
    public string Stop { get; set; }

    [JsonProperty("stopPrice")]
    public double? StopPrice { get; set; }

    [JsonProperty("stopPriceType")]
    public string StopPriceType { get; set; }

    /// <summary>
    /// This is an int, so this body cannot carry a fractional leverage.
    /// </summary>
    [JsonProperty("leverage")]
    public int? Leverage { get; set; }

    [JsonProperty("marginMode")]
    public string MarginMode { get; set; }

    [JsonProperty("reduceOnly")]
    public bool? ReduceOnly { get; set; }

    [JsonProperty("autoBorrow")]
    public bool? AutoBorrow { get; set; }

    [JsonProperty("autoRepay")]
    public bool? AutoRepay { get; set; }

    [JsonProperty("tradeType")]
    public string TradeType { get; set; }
}
