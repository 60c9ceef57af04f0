/*
 * Carries one playback batch to event handlers: a symbol and its replayed ticks, both set once in
 * the constructor, with Ticks keeping the given sequence itself rather than a copy.
 */
using System;
using System.Collections.Generic;
using Quasania.Chart.Interfaces;

namespace Quasania.Core.DataProviders.Playback
{
    /// <summary>
    /// Replayed ticks of one symbol.
    /// </summary>
    public class PlaybackEventArgs : EventArgs
    {
        public PlaybackEventArgs(string symbol, IEnumerable<ICandle> ticks)
        {
            Symbol = symbol;
            Ticks = ticks;
        }

        public string Symbol { get; }
        public IEnumerable<ICandle> Ticks { get; }
    }
}
