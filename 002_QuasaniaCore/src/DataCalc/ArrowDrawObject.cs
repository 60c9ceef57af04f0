/*
 * Describes one arrow drawing: its direction, the bar and Y value it sits at, and its connector.
 */
using Quasania.Chart.Enums;

namespace Quasania.Core.DataCalc
{
    public class ArrowDrawObject : DrawObject
    {
        public ArrowDirection Direction { get; set; }

        public int Bar { get; set; }

        public double Y { get; set; }

        public ArrowConnector Connector { get; set; }
    }
}
