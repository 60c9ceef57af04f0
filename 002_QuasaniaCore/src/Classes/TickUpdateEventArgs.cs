/*
 * Event data for a price update on a symbol, carrying the tick and a candle, both as ICandle.
 */
using System;
using Quasania.Chart.Interfaces;

namespace Quasania.Core.Classes
{
    public class TickUpdateEventArgs(ICandle candle, ICandle tick, string symbol) : EventArgs
    {
        public ICandle Candle { get; set; } = candle;
        public ICandle Tick { get; set; } = tick;
        public string Symbol { get; set; } = symbol;
    }
}
