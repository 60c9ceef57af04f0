/*
 * Describes the JSON body of a BitGet cross-margin order, defaulting to automatic borrowing and
 * repayment so the caller only picks symbol, side, type, time in force and sizes.
 */
using Newtonsoft.Json.Converters;
using Newtonsoft.Json;
using Quasania.Core.DataProviders.BitGet.Enums;
using Quasania.Core.DataProviders.Common.Converters;

namespace Quasania.Core.DataProviders.BitGet.Models.Request;

public class SubmitMarginCrossOrderRequest
{
    [JsonProperty("symbol")]
    public string Symbol { get; set; }

    [JsonProperty("orderType"), JsonConverter(typeof(StringEnumConverter))]
    public BitGetOrderType OrderType { get; set; }

    [JsonProperty("price"), JsonConverter(typeof(StringToNullableDoubleConverter))]
    public double? Price { get; set; }

    [JsonProperty("loanType")]
    public string LoanType { get; set; } = "autoLoanAndRepay";

    [JsonProperty("force"), JsonConverter(typeof(StringEnumConverter))]
    public BitGetTimeInForce Force { get; set; }

    /// <summary>
    /// BaseSize and QuoteSize carry no converter, so when set they are written as JSON numbers, and
    /// each is dropped from the body while null.
    /// </summary>
    [JsonProperty("baseSize", NullValueHandling = NullValueHandling.Ignore)]
    public double? BaseSize { get; set; }

    [JsonProperty("quoteSize", NullValueHandling = NullValueHandling.Ignore)]
    public double? QuoteSize { get; set; }

    [JsonProperty("clientOid")]
    public string ClientOid { get; set; }

    [JsonProperty("side"), JsonConverter(typeof(StringEnumConverter))]
    public BitGetOrderSide Side { get; set; }

    /// <summary>
    /// Keyed as stpMode in JSON despite the longer property name, and left out when null.
    /// </summary>
    [JsonProperty("stpMode", NullValueHandling = NullValueHandling.Ignore)]
    public string SelfTradePreventionMode { get; set; }
}
