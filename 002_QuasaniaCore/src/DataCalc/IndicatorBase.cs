using System;
using System.Xml.Serialization;
using Quasania.Chart.Interfaces;
using Quasania.Core.Helpers;

namespace Quasania.Core.DataCalc
{
    /// <summary>
    /// An indicator: a script whose first output series is its value, so it can be read as
    /// indicator[barsAgo] and handed to another script as input.
    /// </summary>
    public class IndicatorBase : ScriptBase, ISeries<double>, ICloneable
    {
        /// <summary>
        /// The script that made this indicator (for an indicator made by another indicator, the
        /// script that made that one).
        /// </summary>
        [XmlIgnore]
        public ScriptBase Parent { get; set; }

        public double this[int barsAgo] => FirstOutputSeries == null ? double.NaN : FirstOutputSeries[barsAgo];

        public int Count => FirstOutputSeries?.Count ?? 0;

        /// <summary>
        /// A new indicator of the same type with the same public settings, not yet set up.
        /// </summary>
        public object Clone()
        {
            return CloneHelper.CloneTo(this, (IndicatorBase)Activator.CreateInstance(GetType()));
        }
    }
}
