using System.Collections.Generic;
using System.Windows.Media;

namespace Quasania.Core.DataCalc
{
    /// <summary>
    /// Per-bar colours of a plot, indexed like a series in bars ago and kept by absolute bar
    /// index, so a colour stays with its bar as new bars arrive. A bar without a colour reads null.
    /// </summary>
    public class ColorMap
    {
        private readonly DataCalcContext _dataCalcContext;
        private readonly Dictionary<int, Brush> _brushes = new Dictionary<int, Brush>();

        public ColorMap(DataCalcContext dataCalcContext)
        {
            _dataCalcContext = dataCalcContext;
        }

        public Brush this[int barsAgo]
        {
            get => _brushes.TryGetValue(_dataCalcContext.CurrentBar - barsAgo, out Brush brush) ? brush : null;
            set => _brushes[_dataCalcContext.CurrentBar - barsAgo] = value;
        }

        /// <summary>
        /// The colour of a bar by its absolute index, for drawing.
        /// </summary>
        public Brush GetByBarIndex(int barIndex)
        {
            return _brushes.TryGetValue(barIndex, out Brush brush) ? brush : null;
        }
    }
}
