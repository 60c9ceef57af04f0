using System;
using Quasania.Core.Interfaces;

namespace Quasania.Core.DataProviders.DataReaders.Csv.Map.DxFeed.Classes
{
    /// <summary>
    /// One candle row of a dxFeed candle CSV file; an empty cell leaves its nullable value empty.
    /// </summary>
    public class Candle : IHistoricalCandle
    {
        public string Symbol { get; set; }

        public DateTime EventTime { get; set; }

        public DateTime Time { get; set; }

        public long Sequence { get; set; }

        public int? Count { get; set; }

        public double? Open { get; set; }

        public double? High { get; set; }

        public double? Low { get; set; }

        public double? Close { get; set; }

        public double? Volume { get; set; }

        public double? VWAP { get; set; }

        public int? BidVolume { get; set; }

        public int? AskVolume { get; set; }

        public double? ImpVolatility { get; set; }

        public double? OpenInterest { get; set; }
    }
}
