/*
 * A line from (StartBar, StartY) to (EndBar, EndY), with bars as absolute indices, drawn at Width
 * with DashStyle.
 */
using System.Windows.Media;

namespace Quasania.Core.DataCalc
{
    public class LineDrawObject : DrawObject
    {
        public int StartBar { get; set; }

        public double StartY { get; set; }

        public int EndBar { get; set; }

        public double EndY { get; set; }

        public int Width { get; set; }

        public DashStyle DashStyle { get; set; }

        public bool IsAutoScale { get; set; }
    }
}
