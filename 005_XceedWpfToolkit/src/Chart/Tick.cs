using System.Windows;

namespace Xceed.Wpf.Toolkit.Chart
{
    /// <summary>
    /// A short mark across an axis at a tick's data coordinate (GridPoint): a vertical mark on a
    /// horizontal axis, a horizontal mark on a vertical one.
    /// </summary>
    public class Tick : GridLine
    {
        /// <summary>
        /// How far the mark reaches on each side of the axis, in pixels.
        /// </summary>
        private const double HalfLength = 4;

        public Tick()
        {
        }

        public Tick(Orientation orientation)
            : base(orientation)
        {
        }

        public override void CalculatePoints(Rect calculationRect)
        {
            LineElementInfo lineInfo = Info as LineElementInfo;
            if (lineInfo == null || AxesGrid == null)
                return;

            Point actual = AxesGrid.GetActualPoint(GridPoint);
            if (Orientation == Orientation.Vertical)
                SetLinePoints(lineInfo, new Point(actual.X, actual.Y - HalfLength), new Point(actual.X, actual.Y + HalfLength));
            else
                SetLinePoints(lineInfo, new Point(actual.X - HalfLength, actual.Y), new Point(actual.X + HalfLength, actual.Y));
        }
    }
}
