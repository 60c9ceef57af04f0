using System.Windows;
using System.Windows.Media;

namespace Xceed.Wpf.Toolkit.Chart
{
    /// <summary>
    /// A line across the plot area at a data coordinate (GridPoint) of an AxesGrid: a vertical line
    /// at GridPoint.X or a horizontal line at GridPoint.Y. Its points (in Info, a LineElementInfo) are
    /// relative to the grid's LayoutBounds, in which it is arranged.
    /// </summary>
    public class GridLine : ChartPrimitive
    {
        private Orientation m_orientation = Orientation.Horizontal;
        private Point m_gridPoint;

        public GridLine()
            : base(new LineElementInfo())
        {
        }

        public GridLine(Orientation orientation)
            : this()
        {
            m_orientation = orientation;
        }

        public Orientation Orientation
        {
            get { return m_orientation; }
            set
            {
                if (value != m_orientation)
                {
                    m_orientation = value;
                    OnOrientationChanged();
                }
            }
        }

        /// <summary>
        /// The data coordinates the line passes through.
        /// </summary>
        public Point GridPoint
        {
            get { return m_gridPoint; }
            set
            {
                if (value != m_gridPoint)
                {
                    m_gridPoint = value;
                    RaisePropertyChanged("GridPoint");
                }
            }
        }

        /// <summary>
        /// The grid that turns data coordinates into pixels.
        /// </summary>
        public AxesGrid AxesGrid { get; set; }

        protected virtual void OnOrientationChanged()
        {
            RaisePropertyChanged("Orientation");
        }

        /// <summary>
        /// Puts the line's points across the calculation rectangle (the plot area) at GridPoint.
        /// Nothing changes without an AxesGrid or when Info is not a LineElementInfo.
        /// </summary>
        public virtual void CalculatePoints(Rect calculationRect)
        {
            LineElementInfo lineInfo = Info as LineElementInfo;
            if (lineInfo == null || AxesGrid == null)
                return;

            Point actual = AxesGrid.GetActualPoint(GridPoint);
            Point start;
            Point end;
            if (Orientation == Orientation.Vertical)
            {
                start = new Point(actual.X, calculationRect.Top);
                end = new Point(actual.X, calculationRect.Bottom);
            }
            else
            {
                start = new Point(calculationRect.Left, actual.Y);
                end = new Point(calculationRect.Right, actual.Y);
            }
            SetLinePoints(lineInfo, start, end);
        }

        /// <summary>
        /// Stores a line from start to end (AxesGrid pixels) as points relative to LayoutBounds.
        /// </summary>
        protected void SetLinePoints(LineElementInfo lineInfo, Point start, Point end)
        {
            Vector origin = (Vector)AxesGrid.LayoutBounds.TopLeft;
            start -= origin;
            end -= origin;

            lineInfo.XStart = start.X;
            lineInfo.YStart = start.Y;
            lineInfo.XEnd = end.X;
            lineInfo.YEnd = end.Y;
            lineInfo.Points = new PointCollection { start, end };
        }
    }
}
