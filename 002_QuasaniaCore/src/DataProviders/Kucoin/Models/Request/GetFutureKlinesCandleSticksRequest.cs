using Newtonsoft.Json;
using Quasania.Core.DataProviders.Common.Converters;
using Quasania.Core.DataProviders.Kucoin.Enums;

namespace Quasania.Core.DataProviders.Kucoin.Models.Request;

/// <summary>
/// Futures candles: granularity in minutes (the interval's value), from and to in milliseconds.
/// </summary>
public class GetFutureKlinesCandleSticksRequest : GetKlinesCandleSticksRequest
{
    public override KucoinMarketType MarketType => KucoinMarketType.Futures;

    [JsonProperty("granularity")]
    public KlineInterval Granularity { get; set; }

    [JsonProperty("from")]
    [JsonConverter(typeof(EpochTimeConverter))]
    public DateTime From { get; set; }

    [JsonProperty("to")]
    [JsonConverter(typeof(EpochTimeConverter))]
    public DateTime To { get; set; }
}
