using System;
using System.Collections.Specialized;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Xceed.Wpf.Toolkit.Chart
{
    /// <summary>
    /// A panel that draws an X and a Y axis over its DataPoints: each axis takes its range from the
    /// data (or its custom range), graduates it and adds its grid lines, ticks, labels, title and
    /// arrow as children of this panel. The plot area (series bounds) is the panel less PlotMargin.
    /// </summary>
    public class AxesGrid : Panel
    {
        private readonly DataPointsList<DataPoint> m_dataPoints = new DataPointsList<DataPoint>();
        private Axis m_xAxis;
        private Axis m_yAxis;
        private Rect m_layoutBounds;
        private Rect m_seriesBounds;
        private bool m_isDirty = true;

        public AxesGrid()
        {
            Resources.MergedDictionaries.Add(LayoutEngine.DefaultResources);
            m_dataPoints.CollectionChanged += DataPoints_CollectionChanged;
            XAxis = new Axis(Orientation.Horizontal);
            YAxis = new Axis(Orientation.Vertical);
        }

        #region Properties

        public Axis XAxis
        {
            get { return m_xAxis; }
            set
            {
                m_xAxis = value;
                Refresh();
            }
        }

        public Axis YAxis
        {
            get { return m_yAxis; }
            set
            {
                m_yAxis = value;
                Refresh();
            }
        }

        /// <summary>
        /// The values the axes are graduated for.
        /// </summary>
        public DataPointsList<DataPoint> DataPoints
        {
            get { return m_dataPoints; }
        }

        public static readonly DependencyProperty PlotMarginProperty = DependencyProperty.Register("PlotMargin", typeof(Thickness), typeof(AxesGrid),
            new FrameworkPropertyMetadata(new Thickness(70, 10, 20, 60), FrameworkPropertyMetadataOptions.AffectsArrange));

        /// <summary>
        /// The room around the plot area for the tick labels and titles.
        /// </summary>
        public Thickness PlotMargin
        {
            get { return (Thickness)GetValue(PlotMarginProperty); }
            set { SetValue(PlotMarginProperty, value); }
        }

        /// <summary>
        /// The whole panel, in which grid lines, ticks and axes are arranged.
        /// </summary>
        public Rect LayoutBounds
        {
            get { return m_layoutBounds; }
        }

        #endregion

        #region Methods

        /// <summary>
        /// The plot area, where the data is drawn.
        /// </summary>
        public Rect GetSeriesLayoutBounds()
        {
            return m_seriesBounds;
        }

        /// <summary>
        /// The pixel position of a data point (X on the X axis, Y on the Y axis).
        /// </summary>
        public Point GetActualPoint(Point dataPoint)
        {
            double x = (m_xAxis != null) ? m_xAxis.GetRealPoint(dataPoint.X) : dataPoint.X;
            double y = (m_yAxis != null) ? m_yAxis.GetRealPoint(dataPoint.Y) : dataPoint.Y;
            return new Point(x, y);
        }

        /// <summary>
        /// Graduates the axes again at the next layout (after an axis setting changed).
        /// </summary>
        public void Refresh()
        {
            m_isDirty = true;
            InvalidateMeasure();
        }

        protected override Size MeasureOverride(Size availableSize)
        {
            if (m_isDirty && m_xAxis != null && m_yAxis != null)
            {
                m_isDirty = false;
                PrepareAxes();
            }

            Size infinite = new Size(double.PositiveInfinity, double.PositiveInfinity);
            foreach (UIElement child in InternalChildren)
            {
                child.Measure(infinite);
            }

            return new Size(double.IsInfinity(availableSize.Width) ? 400 : availableSize.Width,
                            double.IsInfinity(availableSize.Height) ? 300 : availableSize.Height);
        }

        protected override Size ArrangeOverride(Size finalSize)
        {
            m_layoutBounds = new Rect(finalSize);
            Thickness margin = PlotMargin;
            m_seriesBounds = new Rect(margin.Left, margin.Top,
                Math.Max(0, finalSize.Width - margin.Left - margin.Right),
                Math.Max(0, finalSize.Height - margin.Top - margin.Bottom));

            // Children an axis does not place (hidden pointer parts) get an empty place.
            foreach (UIElement child in InternalChildren)
            {
                child.Arrange(new Rect());
            }

            if (m_xAxis == null || m_yAxis == null)
                return finalSize;

            m_xAxis.LayoutAxis(m_seriesBounds);
            m_yAxis.LayoutAxis(m_seriesBounds);

            Rect xLabelsBounds = new Rect(m_seriesBounds.Left, m_seriesBounds.Bottom, m_seriesBounds.Width, Math.Max(0, finalSize.Height - m_seriesBounds.Bottom));
            Rect yLabelsBounds = new Rect(0, m_seriesBounds.Top, m_seriesBounds.Left, m_seriesBounds.Height);
            Rect layoutedRect;
            m_xAxis.SetTitlesDirection(m_xAxis.Range, m_xAxis.Reversed);
            m_yAxis.SetTitlesDirection(m_yAxis.Range, m_yAxis.Reversed);
            m_xAxis.PerformLabelsLayout(xLabelsBounds, out layoutedRect);
            m_yAxis.PerformLabelsLayout(yLabelsBounds, out layoutedRect);

            m_xAxis.PerformLayout();
            m_yAxis.PerformLayout();
            return finalSize;
        }

        /// <summary>
        /// Moves each axis's pointer line and label to the mouse (for axes that show a pointer).
        /// </summary>
        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            if (m_xAxis == null || m_yAxis == null)
                return;

            Point position = e.GetPosition(this);
            bool isInPlot = m_seriesBounds.Contains(position);
            Point data = new Point(m_xAxis.ConvertScreenToData(position.X), m_yAxis.ConvertScreenToData(position.Y));
            foreach (Axis axis in new[] { m_xAxis, m_yAxis })
            {
                if (!axis.ShowAxisPointer)
                    continue;

                axis.AxisPointerGridLine.Visibility = isInPlot ? Visibility.Visible : Visibility.Collapsed;
                axis.AxisPointerLabel.Visibility = isInPlot ? Visibility.Visible : Visibility.Collapsed;
                if (!isInPlot)
                    continue;

                axis.CorrectAxisPointerGridPosition(data);
                axis.UpdateAxisPointerLabel(axis.Orientation == Orientation.Horizontal ? data.X : data.Y);
                axis.AxisPointerLabel.PerformLayout();
            }
        }

        protected override void OnMouseLeave(MouseEventArgs e)
        {
            base.OnMouseLeave(e);
            foreach (Axis axis in new[] { m_xAxis, m_yAxis })
            {
                if (axis == null || !axis.ShowAxisPointer)
                    continue;

                axis.AxisPointerGridLine.Visibility = Visibility.Collapsed;
                axis.AxisPointerLabel.Visibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Clears the children and lets each axis take its range, graduate and add its parts.
        /// </summary>
        private void PrepareAxes()
        {
            InternalChildren.Clear();
            foreach (Axis axis in new[] { m_xAxis, m_yAxis })
            {
                axis.AxesGrid = this;
                axis.Reset();
                axis.Range = GetDataRange(axis.Orientation);
                axis.PerformCustomRangeGraduation();
                axis.PerformGraduation();
                axis.PrepareLayout(m_dataPoints);
            }
        }

        /// <summary>
        /// The span of the data along one axis (X for horizontal, Y for vertical). A single value
        /// or no data gives a range one unit wide (0..1 without data).
        /// </summary>
        private DataRange GetDataRange(Orientation orientation)
        {
            if (m_dataPoints.Count == 0)
                return new DataRange(0, 1);

            double min = m_dataPoints.Min(p => orientation == Orientation.Horizontal ? p.X : p.Y);
            double max = m_dataPoints.Max(p => orientation == Orientation.Horizontal ? p.X : p.Y);
            if (min == max)
                max = min + 1;

            return new DataRange(min, max);
        }

        private void DataPoints_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            Refresh();
        }

        #endregion
    }
}
