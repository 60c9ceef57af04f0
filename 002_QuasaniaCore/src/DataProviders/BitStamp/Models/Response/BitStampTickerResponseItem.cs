/*
 * Maps one ticker JSON object onto typed properties through Newtonsoft.Json, with most numeric
 * fields read through a custom converter from Common.Converters. Fields that use the nullable
 * converters are declared double?, so they can hold null where the others are plain double. Open
 * and the text fields market_type, pair and market have no converter and stay strings.
 */
using Newtonsoft.Json;
using Quasania.Core.DataProviders.Common.Converters;

namespace Quasania.Core.DataProviders.BitStamp.Models.Response;

public class BitStampTickerResponseItem
{
    [JsonProperty("high"), JsonConverter(typeof(StringToDoubleConverter))]
    public double High { get; set; }

    [JsonProperty("last"), JsonConverter(typeof(StringToDoubleConverter))]
    public double Last { get; set; }

    /// <summary>
    /// Timestamp goes through a long converter rather than a double one, so it stays an integer
    /// value.
    /// </summary>
    [JsonProperty("timestamp"), JsonConverter(typeof(StringToLongConverter))]
    public long Timestamp { get; set; }

    [JsonProperty("bid"), JsonConverter(typeof(StringToDoubleConverter))]
    public double Bid { get; set; }

    [JsonProperty("vwap"), JsonConverter(typeof(StringToDoubleConverter))]
    public double Vwap { get; set; }

    [JsonProperty("volume"), JsonConverter(typeof(StringToDoubleConverter))]
    public double Volume { get; set; }

    [JsonProperty("low"), JsonConverter(typeof(StringToDoubleConverter))]
    public double Low { get; set; }

    [JsonProperty("ask"), JsonConverter(typeof(StringToDoubleConverter))]
    public double Ask { get; set; }

    /// <summary>
    /// Unlike open_24, open has no converter and keeps the raw string.
    /// </summary>
    [JsonProperty("open")]
    public string Open { get; set; }

    [JsonProperty("open_24"), JsonConverter(typeof(StringToDoubleConverter))]
    public double Open24 { get; set; }

    /// <summary>
    /// This field and the mark, index and open-interest fields below share the nullable-double
    /// converter and a double? type, so each can be null.
    /// </summary>
    [JsonProperty("percent_change_24"), JsonConverter(typeof(StringToNullableDoubleConverter))]
    public double? PercentChange24 { get; set; }

    [JsonProperty("side"), JsonConverter(typeof(StringToNullableIntConverter))]
    public int Side { get; set; }

    [JsonProperty("market_type")]
    public string MarketType { get; set; }

    [JsonProperty("mark_price"), JsonConverter(typeof(StringToNullableDoubleConverter))]
    public double? MarkPrice { get; set; } 

    [JsonProperty("index_price"), JsonConverter(typeof(StringToNullableDoubleConverter))]
    public double? IndexPrice { get; set; } 

    [JsonProperty("open_interest"), JsonConverter(typeof(StringToNullableDoubleConverter))]
    public double? OpenInterest { get; set; }

    [JsonProperty("open_interest_value"), JsonConverter(typeof(StringToNullableDoubleConverter))]
    public double? OpenInterestValue { get; set; }

    [JsonProperty("pair")]
    public string Pair { get; set; }

    [JsonProperty("market")]
    public string Market { get; set; }
}
