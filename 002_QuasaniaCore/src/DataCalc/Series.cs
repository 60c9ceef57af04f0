using System;
using System.Collections.Generic;
using Quasania.Chart.Interfaces;

namespace Quasania.Core.DataCalc
{
    /// <summary>
    /// Per-bar values of a script, indexed in bars ago: [0] is the current bar. A series handed to
    /// AddSeries gets a new slot for every bar; a slot nobody wrote reads NaN for double (default
    /// otherwise), and so does a bar before the first one.
    /// </summary>
    public class Series<T> : ISeries<T>, IBarSlot
    {
        private readonly List<T> _values = new List<T>();

        public string Name { get; set; }

        public int Count => _values.Count;

        public T this[int barsAgo]
        {
            get
            {
                int index = _values.Count - 1 - barsAgo;
                return index >= 0 && index < _values.Count ? _values[index] : EmptyValue;
            }
            set
            {
                int index = _values.Count - 1 - barsAgo;
                if (index < 0 || index >= _values.Count)
                {
                    throw new ArgumentOutOfRangeException(nameof(barsAgo), barsAgo, $"Series {Name} holds {_values.Count} bars.");
                }

                _values[index] = value;
            }
        }

        /// <summary>
        /// The value of a bar by its absolute index (0 is the first bar).
        /// </summary>
        public T GetValueAt(int barIndex)
        {
            return barIndex >= 0 && barIndex < _values.Count ? _values[barIndex] : EmptyValue;
        }

        /// <summary>
        /// Adds the value of a new bar.
        /// </summary>
        public void Add(T value)
        {
            _values.Add(value);
        }

        public void AddSlot()
        {
            _values.Add(EmptyValue);
        }

        private static T EmptyValue => typeof(T) == typeof(double) ? (T)(object)double.NaN : default;
    }
}
