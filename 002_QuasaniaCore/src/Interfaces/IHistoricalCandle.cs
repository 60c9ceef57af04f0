using System;

namespace Quasania.Core.Interfaces
{
    /// <summary>
    /// A historical bar as the providers and the CSV readers/writers carry it; every value may be
    /// missing in the source, hence nullable.
    /// </summary>
    public interface IHistoricalCandle
    {
        string Symbol { get; set; }
        DateTime Time { get; set; }
        long Sequence { get; set; }
        int? Count { get; set; }
        double? Open { get; set; }
        double? High { get; set; }
        double? Low { get; set; }
        double? Close { get; set; }
        double? Volume { get; set; }
        double? VWAP { get; set; }
        int? BidVolume { get; set; }
        int? AskVolume { get; set; }
        double? ImpVolatility { get; set; }
        double? OpenInterest { get; set; }
    }
}
