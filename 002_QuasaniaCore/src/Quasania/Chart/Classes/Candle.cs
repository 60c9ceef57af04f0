using System;
using Quasania.Chart.Interfaces;

namespace Quasania.Chart.Classes
{
    /// <summary>
    /// A bar or a single trade (all four prices equal). The CSV reader fills it through the
    /// parameterless constructor.
    /// </summary>
    public class Candle : ICandle
    {
        public Candle()
        {
        }

        public Candle(DateTime time, double open, double high, double low, double close, double volume, bool isLive = true, bool isClosed = false, bool isTick = false)
        {
            t = time;
            O = open;
            H = high;
            L = low;
            C = close;
            V = volume;
            IsLive = isLive;
            IsClosed = isClosed;
            IsTick = isTick;
        }

        public DateTime t { get; set; }
        public double O { get; set; }
        public double H { get; set; }
        public double L { get; set; }
        public double C { get; set; }
        public double V { get; set; }

        public long T => t.Ticks;

        /// <summary>Built from a live stream rather than read from history.</summary>
        public bool IsLive { get; set; }

        /// <summary>The bar is complete and will not change any more.</summary>
        public bool IsClosed { get; set; }

        /// <summary>The candle holds one trade.</summary>
        public bool IsTick { get; set; }
    }
}
