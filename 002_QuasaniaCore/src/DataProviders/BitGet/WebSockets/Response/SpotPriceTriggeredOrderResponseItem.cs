/*
 * One spot trigger-order record from a websocket message. Prices and sizes go through
 * StringToDoubleConverter into doubles. Order type, side and status are mapped onto BitGet enums
 * by StringEnumConverter. The create and update times are read by EpochTimeConverter. TriggerType,
 * PlanType, EnterPointSource and StpMode stay as raw strings.
 */
using Quasania.Core.DataProviders.BitGet.Enums;
using Quasania.Core.DataProviders.Common.Converters;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Quasania.Core.DataProviders.BitGet.Enums;

namespace Quasania.Core.DataProviders.BitGet.WebSockets.Response;

public class SpotPriceTriggeredOrderResponseItem
{
    [JsonProperty("instId")]
    public string InstId { get; set; }

    [JsonProperty("orderId")]
    public string OrderId { get; set; }

    [JsonProperty("clientOid")]
    public string ClientOid { get; set; }

    [JsonProperty("triggerPrice")]
    [JsonConverter(typeof(StringToDoubleConverter))]
    public double TriggerPrice { get; set; }

    [JsonProperty("triggerType")]
    public string TriggerType { get; set; }

    [JsonProperty("planType")]
    public string PlanType { get; set; }

    [JsonProperty("price")]
    [JsonConverter(typeof(StringToDoubleConverter))]
    public double Price { get; set; }

    [JsonProperty("size")]
    [JsonConverter(typeof(StringToDoubleConverter))]
    public double Size { get; set; }

    [JsonProperty("actualSize")]
    [JsonConverter(typeof(StringToDoubleConverter))]
    public double ActualSize { get; set; }

    /// <summary>
    /// With StringEnumConverter, an order type, side or status string that the matching enum does
    /// not define makes deserialization of the whole item fail.
    /// </summary>
    [JsonProperty("orderType")]
    [JsonConverter(typeof(StringEnumConverter))]
    public BitGetOrderType OrderType { get; set; }

    [JsonProperty("side")]
    [JsonConverter(typeof(StringEnumConverter))]
    public BitGetOrderSide Side { get; set; }

    [JsonProperty("status")]
    [JsonConverter(typeof(StringEnumConverter))]
    public BitGetOrderStatus Status { get; set; }

    [JsonProperty("executePrice")]
    [JsonConverter(typeof(StringToDoubleConverter))]
    public double ExecutePrice { get; set; }

    [JsonProperty("enterPointSource")]
    public string EnterPointSource { get; set; }

    /// <summary>
    /// cTime and uTime both use EpochTimeConverter, so their DateTime values follow whatever kind
    /// and zone that converter produces.
    /// </summary>
    [JsonProperty("cTime")]
    [JsonConverter(typeof(EpochTimeConverter))]
    public DateTime CreateTime { get; set; }

    [JsonProperty("uTime")]
    [JsonConverter(typeof(EpochTimeConverter))]
    public DateTime UpdateTime { get; set; }

    [JsonProperty("stpMode")]
    public string StpMode { get; set; }
}
