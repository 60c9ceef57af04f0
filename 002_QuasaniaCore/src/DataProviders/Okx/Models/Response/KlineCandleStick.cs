using System;

namespace Quasania.Core.DataProviders.Okx.Models.Response;

/// <summary>
/// One candle row of the candles answer, read by KlineCandleStickListConverter: open time (UTC),
/// prices, volume in contracts or base currency, in currency and in quote currency, and Confirm
/// (1 when the candle is closed).
/// </summary>
public class KlineCandleStick
{
    public DateTime OpenTime { get; set; }

    public decimal Open { get; set; }

    public decimal High { get; set; }

    public decimal Low { get; set; }

    public decimal Close { get; set; }

    public decimal Volume { get; set; }

    public decimal VolumeCcy { get; set; }

    public decimal VolumeCcyQuote { get; set; }

    public int Confirm { get; set; }
}
