using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Quasania.Core.DataProviders.Common.Converters;
using Quasania.Core.DataProviders.Kucoin.Enums;

namespace Quasania.Core.DataProviders.Kucoin.Models.Request;

/// <summary>
/// Spot candles: the interval as its text ("1min", "1hour", ...), start and end in seconds.
/// </summary>
public class GetSpotKlinesCandleSticksRequest : GetKlinesCandleSticksRequest
{
    public override KucoinMarketType MarketType => KucoinMarketType.Spot;

    [JsonProperty("type")]
    [JsonConverter(typeof(StringEnumConverter))]
    public KlineInterval Type { get; set; }

    [JsonProperty("startAt")]
    [JsonConverter(typeof(UnixTimeConverter))]
    public DateTime StartAt { get; set; }

    [JsonProperty("endAt")]
    [JsonConverter(typeof(UnixTimeConverter))]
    public DateTime EndAt { get; set; }
}
