/*
 * Describes the JSON body of a BitGet futures trigger (plan) order, with each property bound to an
 * exact key by JsonProperty. Defaults make a plain USDT-margined, cross-margin plan order
 * triggered by mark price, so callers set only symbol, size, prices, side, order type and client
 * id. Numbers go through the shared string/double converters and enums are written by name.
 * Properties marked to ignore nulls drop out of the body when left null.
 */
using Newtonsoft.Json.Converters;
using Newtonsoft.Json;
using Quasania.Core.DataProviders.BitGet.Enums;
using Quasania.Core.DataProviders.Common.Converters;

namespace Quasania.Core.DataProviders.BitGet.Models.Request;

public class SubmitFuturesPriceTriggeredOrderRequest
{
    [JsonProperty("planType")]
    public string PlanType { get; set; } = "normal_plan";

    [JsonProperty("symbol")]
    public string Symbol { get; set; }

    [JsonProperty("productType")]
    public string ProductType { get; set; } = "USDT-FUTURES";

    [JsonProperty("marginMode")]
    public string MarginMode { get; set; } = "crossed";

    [JsonProperty("marginCoin")]
    public string MarginCoin { get; set; }

    [JsonProperty("size"), JsonConverter(typeof(StringToDoubleConverter))]
    public double Size { get; set; }

    [JsonProperty("price", NullValueHandling = NullValueHandling.Ignore), JsonConverter(typeof(StringToDoubleConverter))]
    public double? Price { get; set; }

    /// <summary>
    /// Non-nullable, so it is always sent; left unset, it goes out as 0.
    /// </summary>
    [JsonProperty("callbackRatio"), JsonConverter(typeof(StringToDoubleConverter))]
    public double CallbackRatio { get; set; }

    [JsonProperty("triggerPrice"), JsonConverter(typeof(StringToDoubleConverter))]
    public double TriggerPrice { get; set; }

    /// <summary>
    /// Differs from the spot trigger request, which defaults to market_price.
    /// </summary>
    [JsonProperty("triggerType")]
    public string TriggerType { get; set; } = "mark_price";

    [JsonProperty("side"), JsonConverter(typeof(StringEnumConverter))]
    public BitGetOrderSide Side { get; set; }

    /// <summary>
    /// When null, the key is left out entirely rather than sent as null.
    /// </summary>
    [JsonProperty("tradeSide", NullValueHandling = NullValueHandling.Ignore), JsonConverter(typeof(StringEnumConverter))]
    public BitGetTradeSide? TradeSide { get; set; }

    [JsonProperty("orderType"), JsonConverter(typeof(StringEnumConverter))]
    public BitGetOrderType OrderType { get; set; }

    /// <summary>
    /// Copied into the body as given; no id is generated here.
    /// </summary>
    [JsonProperty("clientOid")]
    public string ClientOid { get; set; }

    [JsonProperty("reduceOnly", NullValueHandling = NullValueHandling.Ignore), JsonConverter(typeof(StringEnumConverter))]
    public BitGetReduceOnly ReduceOnly { get; set; }

    /// <summary>
    /// Take-profit and stop-loss presets: each of these six keys is left out while its value is
    /// null, so a plan order without them carries none of these keys.
    /// </summary>
    [JsonProperty("presetStopSurplusPrice", NullValueHandling = NullValueHandling.Ignore), JsonConverter(typeof(StringToNullableDoubleConverter))]
    public double? PresetStopSurplusPrice { get; set; }

    [JsonProperty("stopSurplusTriggerPrice", NullValueHandling = NullValueHandling.Ignore), JsonConverter(typeof(StringToNullableDoubleConverter))]
    public double? StopSurplusTriggerPrice { get; set; }

    [JsonProperty("stopSurplusTriggerType", NullValueHandling = NullValueHandling.Ignore)]
    public string StopSurplusTriggerType { get; set; }

    [JsonProperty("presetStopLossPrice", NullValueHandling = NullValueHandling.Ignore), JsonConverter(typeof(StringToNullableDoubleConverter))]
    public double? PresetStopLossPrice { get; set; }

    [JsonProperty("stopLossTriggerPrice", NullValueHandling = NullValueHandling.Ignore), JsonConverter(typeof(StringToNullableDoubleConverter))]
    public double? StopLossTriggerPrice { get; set; }

    [JsonProperty("stopLossTriggerType", NullValueHandling = NullValueHandling.Ignore)]
    public string StopLossTriggerType { get; set; }
}
