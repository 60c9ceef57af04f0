using Newtonsoft.Json;
using Quasania.Core.DataProviders.Kucoin.Converter;

namespace Quasania.Core.DataProviders.Kucoin.Models.Response;

/// <summary>
/// One futures candle, sent as an array of numbers: start time in milliseconds, open, high, low,
/// close, volume.
/// </summary>
[JsonConverter(typeof(KucoinKlineCandleStickConverter))]
public class FutureKlineCandleStick
{
    public DateTime StartTime { get; set; }

    public decimal OpeningPrice { get; set; }

    public decimal HighestPrice { get; set; }

    public decimal LowestPrice { get; set; }

    public decimal ClosingPrice { get; set; }

    public decimal TransactionVolume { get; set; }
}
