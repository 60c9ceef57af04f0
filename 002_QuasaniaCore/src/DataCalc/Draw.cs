using System.Windows.Media;
using Quasania.Chart.Enums;

namespace Quasania.Core.DataCalc
{
    /// <summary>
    /// Drawings scripts put on their chart. Positions are given in bars ago and kept as bar
    /// indices; drawing again with a tag replaces what was drawn under it.
    /// </summary>
    public static class Draw
    {
        public static LineDrawObject Line(ScriptBase owner, string tag, int startBarsAgo, double startY, int endBarsAgo, double endY,
                                          Brush brush, int width, DashStyle dashStyle, bool isAutoScale)
        {
            LineDrawObject line = new LineDrawObject
            {
                Tag = tag,
                StartBar = owner.CurrentBar - startBarsAgo,
                StartY = startY,
                EndBar = owner.CurrentBar - endBarsAgo,
                EndY = endY,
                Brush = brush,
                Width = width,
                DashStyle = dashStyle,
                IsAutoScale = isAutoScale
            };

            owner.DrawObjects[tag] = line;
            return line;
        }

        public static ArrowDrawObject Arrow(ScriptBase owner, ArrowDirection direction, string tag, int barsAgo, double y, ArrowConnector connector, Brush brush)
        {
            ArrowDrawObject arrow = new ArrowDrawObject
            {
                Tag = tag,
                Direction = direction,
                Bar = owner.CurrentBar - barsAgo,
                Y = y,
                Connector = connector,
                Brush = brush
            };

            owner.DrawObjects[tag] = arrow;
            return arrow;
        }
    }
}
