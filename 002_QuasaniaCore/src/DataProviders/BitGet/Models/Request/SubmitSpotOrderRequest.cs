/*
 * Describes the JSON body of a BitGet spot order: symbol, side, order type, time in force, price,
 * size and client id, with enums written by name.
 */
using Newtonsoft.Json.Converters;
using Newtonsoft.Json;
using Quasania.Core.DataProviders.BitGet.Enums;
using Quasania.Core.DataProviders.Common.Converters;

namespace Quasania.Core.DataProviders.BitGet.Models.Request;

public class SubmitSpotOrderRequest
{
    [JsonProperty("symbol")]
    public string Symbol { get; set; }

    [JsonProperty("side"), JsonConverter(typeof(StringEnumConverter))]
    public BitGetOrderSide Side { get; set; }

    [JsonProperty("orderType"), JsonConverter(typeof(StringEnumConverter))]
    public BitGetOrderType OrderType { get; set; }

    [JsonProperty("force"), JsonConverter(typeof(StringEnumConverter))]
    public BitGetTimeInForce Force { get; set; }

    /// <summary>
    /// Price and Size are non-nullable, so both are always sent, as 0 when unset.
    /// </summary>
    [JsonProperty("price"), JsonConverter(typeof(StringToDoubleConverter))]
    public double Price { get; set; }

    [JsonProperty("size"), JsonConverter(typeof(StringToDoubleConverter))]
    public double Size { get; set; }

    [JsonProperty("clientOid")]
    public string ClientOid { get; set; }
}
