using System;

namespace Quasania.Chart.Interfaces
{
    /// <summary>
    /// One bar or tick as the providers hand it to the live-data callbacks.
    /// </summary>
    public interface ICandle
    {
        DateTime t { get; set; }
        double O { get; set; }
        double H { get; set; }
        double L { get; set; }
        double C { get; set; }
        double V { get; set; }

        /// <summary>Bar time in ticks, the sort key of a batch.</summary>
        long T { get; }
    }
}
