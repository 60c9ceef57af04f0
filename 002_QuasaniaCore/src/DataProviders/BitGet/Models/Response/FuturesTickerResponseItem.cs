using Newtonsoft.Json;
using Quasania.Core.DataProviders.Common.Converters;

namespace Quasania.Core.DataProviders.BitGet.Models.Response;


/// <summary>
/// One ticker entry from the futures market. Numeric fields arrive as JSON strings and are parsed
/// by the converters named on each property. Those that use StringToDoubleConverter are plain
/// doubles, so the model gives no way to tell an absent value from a real zero. AskPrice, BidPrice,
/// AskSize and BidSize use the nullable converter instead, so an empty side of the book can stay
/// null. Change24h, Open24H, OpenUtc, TimeStamp and the delivery times are kept as raw strings and
/// are not parsed here, so callers must convert them themselves. The JSON name "BaseVolume" is
/// capitalised, unlike the other keys. Newtonsoft matches property names case-insensitively when no
/// exact match is found, so a lower-case key in the reply would still bind.
/// </summary>
public class FuturesTickerResponseItem
{
    /// <summary>
    /// The name of the symbol with the trading pairs.
    /// </summary>
    [JsonProperty("symbol")]
    public string? Symbol { get; set; }

    /// <summary>
    /// The latest transaction price of the trading pairs.
    /// </summary>
    [JsonProperty("lastPr")]
    [JsonConverter(typeof(StringToDoubleConverter))]
    public double LastPrice { get; set; }

    /// <summary>
    /// The selling price of trading pairs.
    /// </summary>
    [JsonProperty("askPr")]
    [JsonConverter(typeof(StringToNullableDoubleConverter))]
    public double? AskPrice { get; set; }

    /// <summary>
    /// The purchase price of the trading pair.
    /// </summary>
    [JsonProperty("bidPr")]
    [JsonConverter(typeof(StringToNullableDoubleConverter))]
    public double? BidPrice { get; set; }

    /// <summary>
    /// The amount of coin that will be bought for the bidPr.
    /// </summary>
    [JsonProperty("bidSz")]
    [JsonConverter(typeof(StringToNullableDoubleConverter))]
    public double? BidSize { get; set; }

    /// <summary>
    /// The amount of coin that will be bought for the askPr.
    /// </summary>
    [JsonProperty("askSz")]
    [JsonConverter(typeof(StringToNullableDoubleConverter))]
    public double? AskSize { get; set; }

    /// <summary>
    /// The highest price in 24 hours.
    /// </summary>
    [JsonProperty("high24h")]
    [JsonConverter(typeof(StringToDoubleConverter))]
    public double High24H { get; set; }

    /// <summary>
    /// The lowest price in 24 hours.
    /// </summary>
    [JsonProperty("low24h")]
    [JsonConverter(typeof(StringToDoubleConverter))]
    public double Low24H { get; set; }

    /// <summary>
    /// Timestamp of the request.
    /// </summary>
    [JsonProperty("ts")]
    public string? TimeStamp { get; set; }

    /// <summary>
    /// Price change percent in 24 hours.
    /// </summary>
    [JsonProperty("change24h")]
    public string? Change24h { get; set; }

    /// <summary>
    /// Trading volume, measured in base currency; for example, for BTCUSDT, the unit is BTC, for SBTCSUSDT, the unit is SBTC.
    /// </summary>
    [JsonProperty("BaseVolume")]
    [JsonConverter(typeof(StringToDoubleConverter))]
    public double BaseVolume { get; set; }

    /// <summary>
    /// Trading volume, measured in quoting currency; for example, BTCUSDT, the unit is USDT.
    /// </summary>
    [JsonProperty("quoteVolume")]
    [JsonConverter(typeof(StringToDoubleConverter))]
    public double QuoteVolume { get; set; }

    /// <summary>
    /// Trading volume, measured in USDT.
    /// </summary>
    [JsonProperty("usdtVolume")]
    [JsonConverter(typeof(StringToDoubleConverter))]
    public double UsdtVolume { get; set; }

    /// <summary>
    /// Start price of UTC 0.
    /// Convenient for users to calculate price fluctuations on UTC 0.
    /// </summary>
    [JsonProperty("openUtc")]
    public string? OpenUtc { get; set; }

    /// <summary>
    /// UTC quote price rate.
    /// </summary>
    [JsonProperty("changeUtc24h")]
    [JsonConverter(typeof(StringToDoubleConverter))]
    public double ChangeUtc24H { get; set; }

    /// <summary>
    /// Index price (only available in USDT-FUTURES and COIN-FUTURES).
    /// </summary>
    [JsonProperty("indexPrice")]
    [JsonConverter(typeof(StringToDoubleConverter))]
    public double IndexPrice { get; set; }

    /// <summary>
    /// Funding rate (only available in USDT-FUTURES and COIN-FUTURES).
    /// </summary>
    [JsonProperty("fundingRate")]
    [JsonConverter(typeof(StringToDoubleConverter))]
    public double FundingRate { get; set; }

    /// <summary>
    /// Total market position with open interests quoted in U (only available in USDT-FUTURES and COIN-FUTURES).
    /// </summary>
    [JsonProperty("holdingAmount")]
    [JsonConverter(typeof(StringToDoubleConverter))]
    public double HoldingAmount { get; set; }

    /// <summary>
    /// Delivery start time, millisecond timestamp.
    /// </summary>
    [JsonProperty("deliveryStartTime")]
    public string? DeliveryStartTime { get; set; }

    /// <summary>
    /// Delivery time, millisecond timestamp.
    /// Available for delivery futures. Expired delivery returns the expiry delivery time.
    /// Available for USDT-FUTURES and COIN-FUTURES only.
    /// </summary>
    [JsonProperty("deliveryTime")]
    public string? DeliveryTime { get; set; }

    /// <summary>
    /// Delivery status: "delivery_config_period" delivery preparation, "delivery_normal" delivery ongoing, "delivery_before" last 10 minutes of delivery.
    /// Available for USDT-FUTURES and COIN-FUTURES only.
    /// </summary>
    [JsonProperty("deliveryStatus")]
    public string? DeliveryStatus { get; set; }

    /// <summary>
    /// Start price of rolling 24 hours.
    /// </summary>
    [JsonProperty("open24h")]
    public string? Open24H { get; set; }

    /// <summary>
    /// Mark price (only available in USDT-FUTURES and COIN-FUTURES).
    /// </summary>
    [JsonProperty("markPrice")]
    [JsonConverter(typeof(StringToDoubleConverter))]
    public double MarkPrice { get; set; }
}
