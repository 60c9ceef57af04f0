using System;
using System.Collections.Generic;
using Quasania.Chart.Interfaces;
using Quasania.Core.Enums;
using Quasania.Core.Interfaces;

namespace Quasania.Core.DataCalc
{
    /// <summary>
    /// The bars of one data series of a run: the bars loaded for it, and the price series that grow
    /// by one bar each time the run reaches the next of them.
    /// </summary>
    public class BarSeries
    {
        public BarSeries(DataSeriesParams dataSeriesParams)
        {
            DataSeriesParams = dataSeriesParams;
        }

        public DataSeriesParams DataSeriesParams { get; }

        /// <summary>
        /// The loaded bars, oldest first.
        /// </summary>
        public List<ICandle> Candles { get; } = new List<ICandle>();

        public Series<double> Open { get; } = new Series<double> { Name = "Open" };

        public Series<double> High { get; } = new Series<double> { Name = "High" };

        public Series<double> Low { get; } = new Series<double> { Name = "Low" };

        public Series<double> Close { get; } = new Series<double> { Name = "Close" };

        public Series<double> Volume { get; } = new Series<double> { Name = "Volume" };

        public Series<DateTime> Time { get; } = new Series<DateTime> { Name = "DateTime" };

        /// <summary>
        /// Index of the bar the run is on; -1 before the first.
        /// </summary>
        public int CurrentBar => Close.Count - 1;

        /// <summary>
        /// Index of the next bar to process, or Candles.Count when all are done.
        /// </summary>
        public int NextBar => Close.Count;

        public bool HasNextBar => NextBar < Candles.Count;

        /// <summary>
        /// Moves to the next loaded bar.
        /// </summary>
        public ICandle AdvanceBar()
        {
            ICandle candle = Candles[NextBar];
            Open.Add(candle.O);
            High.Add(candle.H);
            Low.Add(candle.L);
            Close.Add(candle.C);
            Volume.Add(candle.V);
            Time.Add(candle.t);
            return candle;
        }

        /// <summary>
        /// When a bar is complete: its time plus one bar of the series' size (a tick, or a bar of
        /// unknown size, is complete at its own time).
        /// </summary>
        public DateTime GetBarEndTime(int barIndex)
        {
            DateTime time = Candles[barIndex].t;
            int value = Math.Max(1, DataSeriesParams?.DataSeriesValue ?? 1);

            switch (DataSeriesParams?.DataSeriesType)
            {
                case DataSeriesType.Second:
                    return time.AddSeconds(value);
                case DataSeriesType.Minute:
                    return time.AddMinutes(value);
                case DataSeriesType.Hour:
                    return time.AddHours(value);
                case DataSeriesType.Day:
                    return time.AddDays(value);
                case DataSeriesType.Week:
                    return time.AddDays(7 * value);
                case DataSeriesType.Month:
                    return time.AddMonths(value);
                default:
                    return time;
            }
        }
    }
}
