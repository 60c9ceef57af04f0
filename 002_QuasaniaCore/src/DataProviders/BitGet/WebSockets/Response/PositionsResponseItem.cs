/*
 * Holds one position record that Json.NET fills from an object whose numbers and times arrive as
 * quoted strings, as in the example below. Each quoted amount goes through a custom converter, so
 * the properties expose double, double? or DateTime instead of text. Identifiers and several mode
 * fields stay raw strings. The hold side goes through Json.NET's StringEnumConverter, so an
 * unrecognised side makes the whole item fail to deserialize. The class has no behaviour of its
 * own: callers just read the populated properties.
 */
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Quasania.Core.DataProviders.BitGet.Enums;
using Quasania.Core.DataProviders.Common.Converters;

namespace Quasania.Core.DataProviders.BitGet.WebSockets.Response;

// Example JSON for this class:
// {
//         "posId": "1269531473690210305",
//         "instId": "ETHUSDT",
//         "marginCoin": "USDT",
//         "marginSize": "15",
//         "marginMode": "isolated",
//         "holdSide": "long",
//         "posMode": "hedge_mode",
//         "total": "0.1",
//         "available": "0.1",
//         "frozen": "0",
//         "openPriceAvg": "2058",
//         "leverage": "20",
//         "achievedProfits": "0",
//         "unrealizedPL": "0.08",
//         "unrealizedPLR": "0.0053429594272076370",
//         "liquidationPrice": "1897.3684210526316",
//         "keepMarginRate": "0.005",
//         "marginRate": "0.010698282860154017",
//         "cTime": "1764643206109",
//         "breakEvenPrice": "2058.084",
//         "totalFee": "0",
//         "deductedFee": "-0.01848",
//         "markPrice": "2058.5",
//         "uTime": "1765368456003",
//         "autoMargin": "off"
// }

public class PositionsResponseItem
{
    /// <summary>
    /// Kept as a string rather than a number because the example id has 19 digits, well past 2^53,
    /// the point beyond which a double can no longer hold every integer exactly.
    /// </summary>
    [JsonProperty("posId")]
    public string PosId { get; set; }

    [JsonProperty("instId")]
    public string InstId { get; set; }

    [JsonProperty("marginCoin")]
    public string MarginCoin { get; set; }

    [JsonProperty("marginSize")]
    [JsonConverter(typeof(StringToDoubleConverter))]
    public double MarginSize { get; set; }

    /// <summary>
    /// Left as plain text, like posMode and autoMargin below, so any value the feed sends
    /// deserializes without needing a matching enum member.
    /// </summary>
    [JsonProperty("marginMode")]
    public string MarginMode { get; set; }

    /// <summary>
    /// StringEnumConverter maps text such as "long" onto a PositionHoldSide member, and text with
    /// no matching member throws during deserialization.
    /// </summary>
    [JsonProperty("holdSide")]
    [JsonConverter(typeof(StringEnumConverter))]
    public PositionHoldSide HoldSide { get; set; }

    [JsonProperty("posMode")]
    public string PosMode { get; set; }

    [JsonProperty("total")]
    [JsonConverter(typeof(StringToDoubleConverter))]
    public double Total { get; set; }

    [JsonProperty("available")]
    [JsonConverter(typeof(StringToDoubleConverter))]
    public double Available { get; set; }

    [JsonProperty("frozen")]
    [JsonConverter(typeof(StringToDoubleConverter))]
    public double Frozen { get; set; }

    [JsonProperty("openPriceAvg")]
    [JsonConverter(typeof(StringToDoubleConverter))]
    public double OpenPriceAvg { get; set; }

    /// <summary>
    /// No converter here, so Json.NET's default coercion turns the quoted "20" into an int; a
    /// quoted fractional value would throw instead.
    /// </summary>
    [JsonProperty("leverage")]
    public int Leverage { get; set; }

    [JsonProperty("achievedProfits")]
    [JsonConverter(typeof(StringToDoubleConverter))]
    public double AchievedProfits { get; set; }

    [JsonProperty("unrealizedPL")]
    [JsonConverter(typeof(StringToDoubleConverter))]
    public double UnrealizedPnL { get; set; }

    [JsonProperty("unrealizedPLR")]
    [JsonConverter(typeof(StringToDoubleConverter))]
    public double UnrealizedPlr { get; set; }

    [JsonProperty("liquidationPrice")]
    [JsonConverter(typeof(StringToDoubleConverter))]
    public double LiquidationPrice { get; set; }

    [JsonProperty("keepMarginRate")]
    [JsonConverter(typeof(StringToDoubleConverter))]
    public double KeepMarginRate { get; set; }

    [JsonProperty("marginRate")]
    [JsonConverter(typeof(StringToDoubleConverter))]
    public double MarginRate { get; set; }

    /// <summary>
    /// The quoted epoch value in cTime becomes a DateTime, and uTime below is converted the same
    /// way.
    /// </summary>
    [JsonProperty("cTime")]
    [JsonConverter(typeof(EpochTimeConverter))]
    public DateTime CreateTime { get; set; }

    [JsonProperty("breakEvenPrice")]
    [JsonConverter(typeof(StringToDoubleConverter))]
    public double BreakEvenPrice { get; set; }

    /// <summary>
    /// The only nullable amount in this class, so readers must handle null here instead of assuming
    /// a number is present.
    /// </summary>
    [JsonProperty("totalFee")]
    [JsonConverter(typeof(StringToNullableDoubleConverter))]
    public double? TotalFee { get; set; }

    [JsonProperty("deductedFee")]
    [JsonConverter(typeof(StringToDoubleConverter))]
    public double DeductedFee { get; set; }

    [JsonProperty("markPrice")]
    [JsonConverter(typeof(StringToDoubleConverter))]
    public double MarkPrice { get; set; }

    [JsonProperty("uTime")]
    [JsonConverter(typeof(EpochTimeConverter))]
    public DateTime UpdateTime { get; set; }

    [JsonProperty("autoMargin")]
    public string AutoMargin { get; set; }
}
