/*
 * Describes the JSON body of a BitGet spot trigger order: trigger price, optional execute price,
 * size, side, order type and client id, with the trigger type set to market_price unless changed.
 */
using Newtonsoft.Json.Converters;
using Newtonsoft.Json;
using Quasania.Core.DataProviders.BitGet.Enums;
using Quasania.Core.DataProviders.Common.Converters;

namespace Quasania.Core.DataProviders.BitGet.Models.Request;

public class SubmitSpotPriceTriggeredOrderRequest
{
    [JsonProperty("symbol")]
    public string Symbol { get; set; }

    [JsonProperty("side"), JsonConverter(typeof(StringEnumConverter))]
    public BitGetOrderSide Side { get; set; }

    [JsonProperty("triggerPrice"), JsonConverter(typeof(StringToDoubleConverter))]
    public double TriggerPrice { get; set; }

    /// <summary>
    /// Left out of the body while null, so the key appears only when a caller sets an execute
    /// price.
    /// </summary>
    [JsonProperty("executePrice", NullValueHandling = NullValueHandling.Ignore), JsonConverter(typeof(StringToNullableDoubleConverter))]
    public double? ExecutePrice { get; set; }

    [JsonProperty("size"), JsonConverter(typeof(StringToDoubleConverter))]
    public double Size { get; set; }

    [JsonProperty("triggerType")]
    public string TriggerType { get; set; } = "market_price";

    [JsonProperty("orderType"), JsonConverter(typeof(StringEnumConverter))]
    public BitGetOrderType OrderType { get; set; }

    [JsonProperty("clientOid")]
    public string ClientOid { get; set; }
}
