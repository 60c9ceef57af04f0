using Newtonsoft.Json;
using Quasania.Core.DataProviders.BitGet.Enums;
using Quasania.Core.DataProviders.Common.Converters;

namespace Quasania.Core.DataProviders.BitGet.Models.Response;

/// <summary>
/// Represents a spot price-triggered order item from the BitGet API.
/// Contains details about trigger orders, take-profit orders, and stop-loss orders.
/// </summary>
public class GetSpotPriceTriggeredOrderResponseItem
{
    /// <summary>
    /// Order ID
    /// </summary>
    [JsonProperty("orderId")]
    [JsonConverter(typeof(StringToLongConverter))]
    public long OrderId { get; set; }

    /// <summary>
    /// Client order ID
    /// </summary>
    [JsonProperty("clientOid")]
    public string ClientOid { get; set; }

    /// <summary>
    /// Trading pair
    /// </summary>
    [JsonProperty("symbol")]
    public string Symbol { get; set; }

    /// <summary>
    /// Order size
    /// </summary>
    [JsonProperty("size")]
    [JsonConverter(typeof(StringToDoubleConverter))]
    public double Size { get; set; }

    /// <summary>
    /// Execution price
    /// </summary>
    [JsonProperty("executePrice")]
    public double ExecutePrice { get; set; }

    /// <summary>
    /// Trigger price
    /// </summary>
    [JsonProperty("triggerPrice")]
    public double TriggerPrice { get; set; }

    /// <summary>
    /// Order status (not_trigger, trigger, fail_trigger, cancel, executed)
    /// </summary>
    [JsonProperty("status")]
    [JsonConverter(typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
    public BitGetOrderStatus Status { get; set; }

    /// <summary>
    /// Order type (market, limit)
    /// </summary>
    [JsonProperty("orderType")]
    [JsonConverter(typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
    public BitGetOrderType OrderType { get; set; }

    /// <summary>
    /// Order direction (buy, sell)
    /// </summary>
    [JsonProperty("side")]
    public BitGetOrderSide Side { get; set; }

    /// <summary>
    /// Plan order type
    /// </summary>
    [JsonProperty("planType")]
    public string PlanType { get; set; }

    /// <summary>
    /// Price type (mark_price, fill_price)
    /// mark_price and fill_price can both be used to trigger plan orders on the market, such as take-profit, stop-loss and track orders
    /// </summary>
    [JsonProperty("triggerType")]
    public string TriggerType { get; set; }

    /// <summary>
    /// Order source
    /// </summary>
    [JsonProperty("enterPointSource")]
    public string EnterPointSource { get; set; }

    /// <summary>
    /// Order last update time (Unix millisecond timestamp, e.g., 1626425491000)
    /// </summary>
    [JsonProperty("uTime")]
    public string UpdateTime { get; set; }

    /// <summary>
    /// Creation time (Unix millisecond timestamp, e.g., 1626425461000)
    /// </summary>
    [JsonProperty("cTime")]
    [JsonConverter(typeof(EpochTimeConverter))]
    public DateTime CreateTime { get; set; }
}
