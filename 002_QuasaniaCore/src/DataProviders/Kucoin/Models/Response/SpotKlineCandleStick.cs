using Newtonsoft.Json;
using Quasania.Core.DataProviders.Kucoin.Converter;

namespace Quasania.Core.DataProviders.Kucoin.Models.Response;

/// <summary>
/// One spot candle, sent as an array of texts: start time in seconds, open, close, high, low,
/// volume (and turnover).
/// </summary>
[JsonConverter(typeof(KucoinKlineCandleStickConverter))]
public class SpotKlineCandleStick
{
    public DateTime StartTime { get; set; }

    public decimal OpeningPrice { get; set; }

    public decimal ClosingPrice { get; set; }

    public decimal HighestPrice { get; set; }

    public decimal LowestPrice { get; set; }

    public decimal TransactionVolume { get; set; }
}
