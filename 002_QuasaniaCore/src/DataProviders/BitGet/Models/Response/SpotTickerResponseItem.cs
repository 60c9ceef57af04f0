/*
 * Holds one spot ticker snapshot: 24-hour high, low and change figures, last, bid and ask prices,
 * and volumes. Each price, volume and change is read from a string into a double through
 * StringToDoubleConverter. BidSize and AskSize use the nullable converter, so they can be null.
 * OpenUtc and ts stay as raw strings.
 */
using Newtonsoft.Json;
using Quasania.Core.DataProviders.Common.Converters;

namespace Quasania.Core.DataProviders.BitGet.Models.Response;

public class SpotTickerResponseItem {
    [JsonProperty("symbol")]
    public string Symbol { get; set; }

    [JsonProperty("high24h")]
    [JsonConverter(typeof(StringToDoubleConverter))]
    public double High24H { get; set; }

    [JsonProperty("open")]
    [JsonConverter(typeof(StringToDoubleConverter))]
    public double Open { get; set; }

    [JsonProperty("low24h")]
    [JsonConverter(typeof(StringToDoubleConverter))]
    public double Low24H { get; set; }

    /// <summary>
    /// The JSON keys are the abbreviated lastPr, bidPr, askPr, bidSz and askSz, mapped here to the
    /// full property names.
    /// </summary>
    [JsonProperty("lastPr")]
    [JsonConverter(typeof(StringToDoubleConverter))]
    public double LastPrice { get; set; }

    [JsonProperty("quoteVolume")]
    [JsonConverter(typeof(StringToDoubleConverter))]
    public double QuoteVolume { get; set; }

    [JsonProperty("baseVolume")]
    [JsonConverter(typeof(StringToDoubleConverter))]
    public double BaseVolume { get; set; }

    [JsonProperty("usdtVolume")]
    [JsonConverter(typeof(StringToDoubleConverter))]
    public double UsdtVolume { get; set; }

    [JsonProperty("bidPr")]
    [JsonConverter(typeof(StringToDoubleConverter))]
    public double BidPrice { get; set; }

    [JsonProperty("askPr")]
    [JsonConverter(typeof(StringToDoubleConverter))]
    public double AskPrice { get; set; }

    /// <summary>
    /// A nullable double, unlike the prices, so an absent size stays null instead of reading as 0.
    /// </summary>
    [JsonProperty("bidSz")]
    [JsonConverter(typeof(StringToNullableDoubleConverter))]
    public double? BidSize { get; set; }

    [JsonProperty("askSz")]
    [JsonConverter(typeof(StringToNullableDoubleConverter))]
    public double? AskSize { get; set; }

    [JsonProperty("openUtc")]
    public string OpenUtc { get; set; }

    /// <summary>
    /// Keeps the lowercase JSON name and stays an unconverted string, so no time parsing happens
    /// here.
    /// </summary>
    [JsonProperty("ts")]
    public string ts { get; set; }

    /// <summary>
    /// changeUtc24h and change24h are separate keys, each stored in its own double.
    /// </summary>
    [JsonProperty("changeUtc24h")]
    [JsonConverter(typeof(StringToDoubleConverter))]
    public double ChangeUtc24H { get; set; }

    [JsonProperty("change24h")]
    [JsonConverter(typeof(StringToDoubleConverter))]
    public double Change24H { get; set; }
}
