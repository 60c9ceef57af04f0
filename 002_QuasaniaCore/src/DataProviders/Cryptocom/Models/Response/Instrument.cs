using Newtonsoft.Json;
using Quasania.Core.DataProviders.Cryptocom.Enums;

namespace Quasania.Core.DataProviders.Cryptocom.Models.Response;

/// <summary>
/// Ticker snapshot keyed by the exchange's single-letter field names; prices and volumes stay
/// strings as sent, so parsing them is left to callers.
/// </summary>
public class Instrument
{
    [JsonProperty("i")]
    public string Symbol { get; set; } = default!;

    [JsonProperty("h")]
    public string HighestPrice { get; set; } = default!;

    [JsonProperty("l")]
    public string LowestPrice { get; set; } = default!;

    [JsonProperty("a")]
    public string LatestPrice { get; set; } = default!;

    [JsonProperty("v")]
    public string Volume24h { get; set; } = default!;

    // vv: 24-hour notional trading volume in US dollars
    [JsonProperty("vv")]
    public string VolumeValue { get; set; } = default!;

    [JsonProperty("c")]
    public string PriceChange { get; set; } = default!;

    [JsonProperty("b")]
    public string BestBidPrice { get; set; } = default!;

    [JsonProperty("k")]
    public string BestAskPrice { get; set; } = default!;

    //oi: Latest open interest - only in case of Perpetual/Futures
    [JsonProperty("oi")]
    public string OpenInterest { get; set; } = default!;

    /// <summary>
    /// Unlike the other fields this is a number, so a missing "t" deserializes as 0.
    /// </summary>
    [JsonProperty("t")]
    public long TimeStamp { get; set; }

    /// <summary>
    /// The market the ticker was requested for; not part of the answer.
    /// </summary>
    [JsonIgnore]
    public CryptocomMarketType MarketType { get; set; }

}
