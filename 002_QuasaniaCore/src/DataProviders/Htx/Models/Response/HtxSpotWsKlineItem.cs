using Newtonsoft.Json;
using Quasania.Core.DataProviders.Common.Converters;
using Quasania.Core.Interfaces;

namespace Quasania.Core.DataProviders.Htx.Models.Response;

/// <summary>
/// One HTX candle, as the spot websocket and the swap kline endpoint send it: "id" is its open
/// time in seconds, "amount" its volume in the base currency.
/// </summary>
public class HtxSpotWsKlineItem : IHistoricalCandle
{
    [JsonProperty("id")]
    [JsonConverter(typeof(EpochSecondsConverter))]
    public DateTime Time { get; set; }

    [JsonProperty("open")]
    public double? Open { get; set; }

    [JsonProperty("high")]
    public double? High { get; set; }

    [JsonProperty("low")]
    public double? Low { get; set; }

    [JsonProperty("close")]
    public double? Close { get; set; }

    [JsonProperty("amount")]
    public double? Volume { get; set; }

    [JsonProperty("count")]
    public int? Count { get; set; }

    [JsonIgnore]
    public string Symbol { get; set; }

    [JsonIgnore]
    public long Sequence { get; set; }

    [JsonIgnore]
    public double? VWAP { get; set; }

    [JsonIgnore]
    public int? BidVolume { get; set; }

    [JsonIgnore]
    public int? AskVolume { get; set; }

    [JsonIgnore]
    public double? ImpVolatility { get; set; }

    [JsonIgnore]
    public double? OpenInterest { get; set; }
}
