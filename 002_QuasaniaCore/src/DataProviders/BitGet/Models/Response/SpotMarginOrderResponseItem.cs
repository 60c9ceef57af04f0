/*
 * Maps one spot margin order from a JSON reply into typed fields. Text values become BitGet enums
 * through StringEnumConverter. Numbers sent as strings become doubles through
 * StringToDoubleConverter. The cTime and uTime stamps become DateTime through EpochTimeConverter.
 * EnterPointSource, ClientOid and LoanType stay as raw strings.
 */
using Newtonsoft.Json;
using System;
using Quasania.Core.DataProviders.BitGet.Enums;
using Quasania.Core.DataProviders.Common.Converters;

namespace Quasania.Core.DataProviders.BitGet.Models.Response;
public class SpotMarginOrderResponseItem {
    [JsonProperty("orderId")]
    public string OrderId { get; set; }

    [JsonProperty("symbol")]
    public string Symbol { get; set; }

    /// <summary>
    /// StringEnumConverter matches the text to a BitGetOrderType member. A value with no match
    /// makes Newtonsoft throw, so the whole item fails to deserialize.
    /// </summary>
    [JsonProperty("orderType")]
    [JsonConverter(typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
    public BitGetOrderType OrderType { get; set; }

    /// <summary>
    /// Kept as an unparsed string, unlike OrderType, so any value the exchange sends is accepted.
    /// </summary>
    [JsonProperty("enterPointSource")]
    public string EnterPointSource { get; set; }

    [JsonProperty("clientOid")]
    public string ClientOid { get; set; }

    [JsonProperty("loanType")]
    public string LoanType { get; set; }

    [JsonProperty("price")]
    [JsonConverter(typeof(StringToDoubleConverter))]
    public double Price { get; set; }

    [JsonProperty("side")]
    [JsonConverter(typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
    public BitGetOrderSide Side { get; set; }

    [JsonProperty("status")]
    [JsonConverter(typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
    public BitGetOrderStatus Status { get; set; }

    [JsonProperty("baseSize")]
    [JsonConverter(typeof(StringToDoubleConverter))]
    public double BaseSize { get; set; }

    [JsonProperty("quoteSize")]
    [JsonConverter(typeof(StringToDoubleConverter))]
    public double QuoteSize { get; set; }

    /// <summary>
    /// The JSON key is priceAvg. Price and PriceAverage are read separately and are never derived
    /// from each other here.
    /// </summary>
    [JsonProperty("priceAvg")]
    [JsonConverter(typeof(StringToDoubleConverter))]
    public double PriceAverage { get; set; }

    [JsonProperty("size")]
    [JsonConverter(typeof(StringToDoubleConverter))]
    public double Size { get; set; }

    [JsonProperty("amount")]
    [JsonConverter(typeof(StringToDoubleConverter))]
    public double Amount { get; set; }

    [JsonProperty("force")]
    [JsonConverter(typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
    public BitGetTimeInForce Force { get; set; }

    /// <summary>
    /// EpochTimeConverter decides the unit of the stamp and the Kind of the resulting DateTime.
    /// </summary>
    [JsonProperty("cTime")]
    [JsonConverter(typeof(EpochTimeConverter))]
    public DateTime CreateTime { get; set; }

    [JsonProperty("uTime")]
    [JsonConverter(typeof(EpochTimeConverter))]
    public DateTime UpdateTime { get; set; }
}
