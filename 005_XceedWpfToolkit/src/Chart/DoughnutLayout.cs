using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Media;

namespace Xceed.Wpf.Toolkit.Chart
{
    /// <summary>
    /// Represents the layout engine used for layouting Doughnut chart.
    /// </summary>
    public class DoughnutLayout : LayoutEngine, INotifyPropertyChanged
    {
        /// <summary>
        /// Occurs when a property value changes.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Raises the <see cref="INotifyPropertyChanged.PropertyChanged"/> event.
        /// </summary>
        /// <param name="propertyName">The property name.</param>
        protected virtual void OnPropertyChanged(string propertyName = null)
        {
            // A null name, which InnerRadius passes, tells listeners that all properties may have
            // changed.
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
        /// <summary>
        /// The ring radius is 70% of half the smaller side of the layout bounds.
        /// </summary>
        private const double RadiusCoef = 0.7;
        /// <summary>
        /// Converts Series.Spacing, given in percent, to a gap in radians. Spacing 100 gives 0.2
        /// rad between neighbouring slices.
        /// </summary>
        private const double SliceSpacingCoef = 0.2;
        /// <summary>
        /// Angles are in radians from the positive X axis. Because Y points down, they advance
        /// clockwise on screen.
        /// </summary>
        private const double StartAngle = 0.0;
        private const string DefaultTemplateName = "NativeDoughnutTemplate";

        /// <summary>
        /// Chosen once when the type initializes, so a later high-contrast switch does not change
        /// the hint lines.
        /// </summary>
        private static readonly System.Windows.Media.Brush c_lineHintInterior = SystemParameters.HighContrast ? System.Windows.Media.Brushes.White : System.Windows.Media.Brushes.Black;
        /// <summary>
        /// Shared by all instances and filled on the first access to DefaultTemplate.
        /// </summary>
        private static DataTemplate m_defaultTemplate = null;
        private Series m_currentSeries;

        /// <summary>
        /// Gets the default <see cref="DataTemplate"/> for the <see cref="PredefinedLayoutTypes.Doughnut">PredefinedLayoutTypes.Doughnut</see> layout.
        /// </summary>
        public static DataTemplate DefaultTemplate
        {
            get
            {
                if (m_defaultTemplate == null)
                {
                    // The cast throws if the resource under this key is not a DataTemplate.
                    m_defaultTemplate = (DataTemplate)DefaultResources[DefaultTemplateName];
                }
                return m_defaultTemplate;
            }
        }

        /// <summary>
        /// Gets or sets the inner radius of the <see cref="PredefinedLayoutTypes.Doughnut">PredefinedLayoutTypes.Doughnut</see>, in percentage.
        /// The value must be between 0 and 90.
        /// </summary>
        public double InnerRadius
        {
            get { return m_innerRadius; }
            set
            {
                // Rejects values outside [0, 90] before any state changes.
                if (value < 0 || value > 90.0)
                {
                    throw new ArgumentOutOfRangeException(nameof(value), "InnerRadius must be between 0 and 90.");
                }
                if (value != m_innerRadius)
                {
                    m_innerRadius = value;
                    OnPropertyChanged(null);
                    // Re-arranges only after a series has been arranged once and still has
                    // primitives. Before that, the value is only stored for the next arrange.
                    if (m_currentSeries != null && m_currentSeries.LayoutPrimitives.Count > 0)
                    {
                        ArrangePrimitives(m_currentSeries);
                    }
                }
            }
        }
        /// <summary>
        /// The default hole radius is 70% of the ring radius.
        /// </summary>
        private double m_innerRadius = 70.0;

        /// <summary>
        /// Initializes a new instance of the DoughnutLayout class.
        /// </summary>
        public DoughnutLayout()
        {
            LayoutMode = LayoutMode.Default;
        }

        /// <summary>
        /// Gets the <see cref="PredefinedLayoutTypes.Doughnut">PredefinedLayoutTypes.Doughnut</see> enum value, which represents a built-in layout type.
        /// </summary>
        public override PredefinedLayoutTypes LayoutType
        {
            get { return PredefinedLayoutTypes.Doughnut; }
        }

        /// <summary>
        /// Applies the default <see cref="DataTemplate"/> of the <see cref="PredefinedLayoutTypes.Doughnut">PredefinedLayoutTypes.Doughnut</see> layout to the specified <see cref="Series"/> instance.
        /// </summary>
        /// <param name="series">The series to which the DataTemplate should be applied.</param>
        public override void ApplyDefaultTemplate(Series series)
        {
            if (series == null)
            {
                throw new ArgumentNullException(nameof(series));
            }

            series.Template = DefaultTemplate;
        }

        /// <summary>
        /// Creates the chart elements.
        /// </summary>
        /// <param name="series">The series.</param>
        /// <param name="lstVisuals">The collection where the new elements are stored.</param>
        public override void CreateElements(Series series, ChartPrimitivesList<ChartPrimitive> lstVisuals)
        {
            if (series == null)
            {
                throw new ArgumentNullException(nameof(series));
            }
            if (lstVisuals == null)
            {
                throw new ArgumentNullException(nameof(lstVisuals));
            }

            DataPointsList<DataPoint> dataPoints = series.DataPoints;
            if (dataPoints.Count > 0)
            {
                for (int i = 0, count = dataPoints.Count; i < count; i++)
                {
                    ChartPrimitive primitive = new ChartPrimitive(new DoughnutPrimitiveInfo());
                    // Each slice gets its own clone of the series brush, so recolouring it leaves
                    // DefaultInterior untouched. GetNextColor varies the colour by index over the
                    // point count.
                    SolidColorBrush newInterior = series.DefaultInterior.Clone();
                    newInterior.Color = ColorConverter.GetNextColor(newInterior.Color, i, dataPoints.Count);

                    DoughnutPrimitiveInfo info = primitive.Info as DoughnutPrimitiveInfo;
                    if (info != null)
                    {
                        info.Interior = newInterior;
                        primitive.DataPoint = dataPoints[i];
                        lstVisuals.Add(primitive);
                    }
                }
            }
        }

        /// <summary>
        /// Performs the layout of chart elements.
        /// </summary>
        /// <param name="series">The series.</param>
        public override void PerformLayout(Series series)
        {
        }

        /// <summary>
        /// Sets the position and size of the chart elements.
        /// </summary>
        /// <param name="series">The series.</param>
        public override void ArrangePrimitives(Series series)
        {
            if (series == null)
            {
                throw new ArgumentNullException(nameof(series));
            }

            // Kept so that a later InnerRadius change can re-arrange this series.
            m_currentSeries = series;

            ChartPrimitivesList<ChartPrimitive> lstVisuals = series.LayoutPrimitives;
            int length = lstVisuals.Count;

            if (length > 0)
            {
                ChartPrimitive primitive = null;
                DataPoint dataPoint = null;
                double totalSum = 0.0;

                for (int i = 0; i < length; i++)
                {
                    primitive = lstVisuals[i];
                    if (primitive != null && primitive.DataPoint != null)
                    {
                        // The sum uses the same adjusted values as the slice angles, so the slices
                        // add up to a full circle.
                        totalSum += GetFormattedValue(primitive.DataPoint.Y);
                    }
                }

                // Example: 400×300 bounds give min 300, center (200, 150), radius 0.7 × 300 / 2 =
                // 105 and, with InnerRadius 70, outerRadius 73.5.
                Rect bounds = series.Area.GetSeriesLayoutBounds();
                double min = Math.Min(bounds.Width, bounds.Height);
                // The center is relative to the bounds' origin. Only the hint label adds bounds.X
                // and bounds.Y back.
                Point centerPoint = new Point(bounds.Width / 2, bounds.Height / 2);
                double radius = RadiusCoef * min / 2;
                // outerRadius is passed as the innerRadius argument of
                // CreateDoughnutSliceGeometry, and it also sizes the center circle.
                double outerRadius = radius * m_innerRadius / 100.0;
                double startAngle = StartAngle;
                double endAngle = startAngle;
                // Radians per unit of value. Example: values 1, 1 and 2 give totalSum 4 and ratio
                // π/2, so the slices span π/2, π/2 and π.
                double ratio = 2 * Math.PI / totalSum;

                for (int i = 0; i < length; i++)
                {
                    primitive = lstVisuals[i];
                    dataPoint = primitive.DataPoint;
                    endAngle = startAngle + ratio * GetFormattedValue(dataPoint.Y);

                    // Every slice is arranged over the whole bounds. A single point is drawn as a
                    // full ring. Otherwise each slice is trimmed by half the scaled spacing at
                    // each end; Spacing 50 gives 0.1 rad, so 0.05 comes off each side.
                    primitive.Arrange(bounds);

                    // Create doughnut slice shape
                    Geometry geometry = length == 1
                        ? CreateSingleDoughnutSliceGeometry(centerPoint, radius)
                        : CreateDoughnutSliceGeometry(centerPoint, radius, outerRadius, startAngle + GetScaledSliceSpace(series.Spacing) / 2, endAngle - GetScaledSliceSpace(series.Spacing) / 2);

                    DoughnutPrimitiveInfo info = primitive.Info as DoughnutPrimitiveInfo;
                    primitive.IsHitTestVisible = true;
                    if (info != null)
                    {
                        info.Geometry = geometry;
                        info.Content = dataPoint.Content;
                        // Computed from bounds.Width alone, so it equals radius only when the
                        // width is the smaller side.
                        info.Radius = RadiusCoef * bounds.Width / 2;
                        info.CenterX = centerPoint.X;
                        info.CenterY = centerPoint.Y;
                        info.StartAngle = startAngle;
                        info.EndAngle = endAngle;
                        info.W = bounds.Width;
                        info.H = bounds.Height;
                        info.DataPoint = dataPoint;
                        double centerCirlceRadius = outerRadius;
                        info.CenterCircleGeometry = new EllipseGeometry(centerPoint, centerCirlceRadius, centerCirlceRadius);
                        info.UseAnimations = series.UseAnimations;
                        primitive.ContentTemplate = series.Template;
                        primitive.Content = primitive.Info;
                    }

                    if (series.ShowHintLabels)
                    {
                        // Hints are read in pairs, the line at 2i and the label at 2i+1, in the
                        // order CreateHints adds them. LayoutHints must hold two entries per
                        // slice.
                        ArrangeHint(series, series.LayoutHints[i * 2], (BaseTitleLabel)series.LayoutHints[i * 2 + 1], radius, startAngle, endAngle, min, centerPoint, bounds);
                    }

                    // Slices are chained, each starting where the previous one ended.
                    startAngle = endAngle;
                }
            }
        }

        /// <summary>
        /// Creates the geometry of the <see cref="PredefinedLayoutTypes.Doughnut">PredefinedLayoutTypes.Doughnut</see> slice.
        /// </summary>
        /// <param name="centerPoint">The center point of the pie chart.</param>
        /// <param name="outerRadius">The outer radius of the slice.</param>
        /// <param name="innerRadius">The inner radius of the slice.</param>
        /// <param name="startAngle">The start angle of the slice.</param>
        /// <param name="endAngle">The end angle of the slice.</param>
        /// <returns>The geometry of the doughnut slice.</returns>
        protected virtual Geometry CreateDoughnutSliceGeometry(Point centerPoint, double outerRadius, double innerRadius, double startAngle, double endAngle)
        {
            // Angles are in radians. The figure runs from the inner edge to the outer edge, along
            // the outer arc, back to the inner radius, then along the inner arc to the start.
            PathFigure pf = new PathFigure();

            // Start point of the inner arc
            Vector innerVectorSliceEdge = new Vector(innerRadius * Math.Cos(startAngle), innerRadius * Math.Sin(startAngle));
            Point sliceStartPoint = Point.Add(centerPoint, innerVectorSliceEdge);
            pf.StartPoint = sliceStartPoint;

            // Start edge of the slice along the outer radius
            Vector outerVectorSliceEdge = new Vector(outerRadius * Math.Cos(startAngle), outerRadius * Math.Sin(startAngle));
            Point sliceEndPointOuterRadius = Point.Add(centerPoint, outerVectorSliceEdge);
            pf.Segments.Add(new LineSegment(sliceEndPointOuterRadius, true));

            // Outer arc of the slice
            Vector outerVectorArc = new Vector(outerRadius * Math.Cos(endAngle), outerRadius * Math.Sin(endAngle));
            Point outerArcPoint = Point.Add(centerPoint, outerVectorArc);
            // Two points on a circle fit both a short and a long arc, and slices wider than π need
            // the long one.
            bool isLargeArc = Math.Abs(endAngle - startAngle) > Math.PI;
            // Clockwise on screen matches increasing angles in the Y-down coordinate system.
            pf.Segments.Add(new ArcSegment(outerArcPoint, new Size(outerRadius, outerRadius), 0, isLargeArc, SweepDirection.Clockwise, isStroked: true));

            // End edge of the slice back to the inner radius
            Vector innerVectorArc = new Vector(innerRadius * Math.Cos(endAngle), innerRadius * Math.Sin(endAngle));
            Point endPoint = Point.Add(centerPoint, innerVectorArc);
            pf.Segments.Add(new LineSegment(endPoint, true));

            // Inner arc in the reverse direction
            pf.Segments.Add(new ArcSegment(sliceStartPoint, new Size(innerRadius, innerRadius), 0, isLargeArc, SweepDirection.Counterclockwise, true));
            pf.IsClosed = true;

            PathGeometry pg = new PathGeometry(new PathFigure[] { pf });
            return pg;
        }

        /// <summary>
        /// Arranges the line hints of the <see cref="PredefinedLayoutTypes.Doughnut">PredefinedLayoutTypes.Doughnut</see> layout.
        /// </summary>
        /// <param name="series">The series.</param>
        /// <param name="lineHintPrimitive">The line hint primitive.</param>
        /// <param name="labelHintElement">The label hint element.</param>
        /// <param name="layoutedBounds">The available bounds.</param>
        protected virtual void ArrangeHint(Series series, ChartPrimitive lineHintPrimitive, BaseTitleLabel labelHintElement, double radius, double startAngle, double endAngle, double size, Point centerPoint, Rect layoutedBounds)
        {
            LineElementInfo hintInfo = lineHintPrimitive.Info as LineElementInfo;
            // The hint starts on the outer edge at the slice's middle angle.
            double angle = endAngle - startAngle;
            // Start from the outer edge of the slice, at its middle angle
            Vector vectorSliceEdge = new Vector(radius * Math.Cos(startAngle + angle / 2), radius * Math.Sin(startAngle + angle / 2));
            Point hintPointVertex0 = Point.Add(centerPoint, vectorSliceEdge);

            // End along the radius extended by the hint line length
            radius += series.HintLineLength;
            // radius is a by-value parameter, so lengthening it here does not affect the caller.
            Vector vectorSliceEdgeOuter = new Vector(radius * Math.Cos(startAngle + angle / 2), radius * Math.Sin(startAngle + angle / 2));
            Point hintPointVertex1 = Point.Add(centerPoint, vectorSliceEdgeOuter);

            // Horizontal line from the previous point outwards
            double xPointVertex2 = hintPointVertex1.X;
            double xLabelPointVertex3;
            // An elbow to the right of the start means the slice is on the right half, so the
            // horizontal run and the label go right; equal X, at the top or bottom, goes left. The
            // label center is offset by half its ActualWidth so its near edge meets the line end,
            // and that width is 0 before the label is measured. Example: center (200,150), radius
            // 105, HintLineLength 20 and middle angle 0 give vertices (305,150), (325,150) and
            // (345,150).
            if (hintPointVertex1.X > hintPointVertex0.X)
            {
                xPointVertex2 += series.HintLineLength;
                xLabelPointVertex3 = xPointVertex2 + labelHintElement.ActualWidth / 2;
            }
            else
            {
                xPointVertex2 -= series.HintLineLength;
                xLabelPointVertex3 = xPointVertex2 - labelHintElement.ActualWidth / 2;
            }

            Point hintPointVertex2 = new Point(xPointVertex2, hintPointVertex1.Y);
            PointCollection lstPoints = new PointCollection();
            lstPoints.Add(hintPointVertex0);
            lstPoints.Add(hintPointVertex1);
            lstPoints.Add(hintPointVertex2);
            hintInfo.Points = lstPoints;
            lineHintPrimitive.Arrange(layoutedBounds);
            hintInfo.W = layoutedBounds.Width;
            hintInfo.H = layoutedBounds.Height;
            hintInfo.XStart = hintPointVertex0.X;
            hintInfo.YStart = hintPointVertex0.Y;
            hintInfo.XEnd = hintPointVertex2.X;
            hintInfo.YEnd = hintPointVertex2.Y;
            // Line points are relative to the bounds, so the label location adds the bounds'
            // offset.
            labelHintElement.CenterLocation = new Point(xLabelPointVertex3 + layoutedBounds.X, hintPointVertex2.Y + layoutedBounds.Y);
            labelHintElement.PerformLayout();
        }

        /// <summary>
        /// Gets the geometry of the <see cref="PredefinedLayoutTypes.Doughnut">PredefinedLayoutTypes.Doughnut</see> when only one slice is displayed.
        /// </summary>
        protected virtual Geometry CreateSingleDoughnutSliceGeometry(Point centerPoint, double outerRadius)
        {
           
            // The hole radius is InnerRadius percent of the ring radius, e.g. 105 × 70 / 100 =
            // 73.5.
            var innerRadius = (outerRadius * m_innerRadius) / 100.0;
            var pathFigure = new PathFigure();

            // The figure starts and ends at the center and reaches each circle along the 0 angle
            // line.
            pathFigure.StartPoint = centerPoint;

            var point = new Vector(outerRadius * Math.Cos(0), outerRadius * Math.Sin(0));
            var p2 = Point.Add(centerPoint, point);
            pathFigure.Segments.Add(new LineSegment(p2, true));
            point = new Vector(outerRadius * Math.Cos(Math.PI), outerRadius * Math.Sin(Math.PI));
            p2 = Point.Add(centerPoint, point);

            // A full circle cannot be one ArcSegment because its start and end coincide, so each
            // circle is drawn as two half arcs.
            pathFigure.Segments.Add(new ArcSegment(p2, new Size(outerRadius, outerRadius), 0,
                true, SweepDirection.Clockwise, true));
            point = new Vector(outerRadius * Math.Cos(2 * Math.PI), outerRadius * Math.Sin(2 * Math.PI));
            p2 = Point.Add(centerPoint, point);

            pathFigure.Segments.Add(new ArcSegment(p2, new Size(outerRadius, outerRadius), 0,
                true, SweepDirection.Clockwise, true));

            point = new Vector(innerRadius * Math.Cos(0), innerRadius * Math.Sin(0));
            p2 = Point.Add(centerPoint, point);
            pathFigure.Segments.Add(new LineSegment(p2, true));

            point = new Vector(innerRadius * Math.Cos(Math.PI), innerRadius * Math.Sin(Math.PI));
            p2 = Point.Add(centerPoint, point);

            pathFigure.Segments.Add(new ArcSegment(p2, new Size(innerRadius, innerRadius), 0,
                true, SweepDirection.Counterclockwise, true));

            point = new Vector(innerRadius * Math.Cos(0), innerRadius * Math.Sin(0));
            p2 = Point.Add(centerPoint, point);
            pathFigure.Segments.Add(new ArcSegment(p2, new Size(innerRadius, innerRadius), 0,
                true, SweepDirection.Counterclockwise, true));

            pathFigure.Segments.Add(new LineSegment(centerPoint, true));

            pathFigure.IsClosed = true;

            var slice = new PathGeometry(new[] { pathFigure });

            var centerGeometry = new EllipseGeometry(centerPoint, innerRadius, innerRadius);

            // Returned as a group holding the ring figure and a separate disc the size of the
            // hole.
            return new GeometryGroup { Children = { slice, centerGeometry } };
        }

        /// <summary>
        /// Creates the chart hint elements.
        /// </summary>
        /// <param name="series">The series.</param>
        /// <param name="lstVisuals">The collection where the new hint elements are stored.</param>
        public override void CreateHints(Series series, ChartPrimitivesList<ChartPrimitive> lstVisuals)
        {
            if (series == null)
            {
                throw new ArgumentNullException(nameof(series));
            }
            if (lstVisuals == null)
            {
                throw new ArgumentNullException(nameof(lstVisuals));
            }

            // Adds a line and then a label for each slice, which is the 2i / 2i+1 order
            // ArrangePrimitives reads. It walks LayoutPrimitives, so an empty list yields no
            // hints.
            if (series.ShowHintLabels)
            {
                ChartPrimitive currentVisual;
                foreach (ChartPrimitive visual in series.LayoutPrimitives)
                {
                    currentVisual = new ChartPrimitive(new LineElementInfo());
                    BaseTitleLabel currentHintLabel = new BaseTitleLabel();
                    currentVisual.DataPoint = visual.DataPoint;
                    currentVisual.Info.Interior = c_lineHintInterior;
                    currentVisual.Info.Content = visual.DataPoint.Content;
                    currentVisual.Info.DataPoint = visual.DataPoint;
                    currentVisual.Info.UseAnimations = series.UseAnimations;
                    currentHintLabel.DataPoint = visual.DataPoint;
                    currentHintLabel.Info.UseAnimations = series.UseAnimations;
                    currentHintLabel.Info.DataPoint = visual.DataPoint;
                    currentHintLabel.Info.Content = visual.DataPoint.Content;
                    lstVisuals.Add(currentVisual);
                    lstVisuals.Add(currentHintLabel);
                }
            }
        }

        /// <summary>
        /// Gets the formatted value.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <returns></returns>
        private static double GetFormattedValue(double value)
        {
            // Negative values count by magnitude, and zero becomes 0.01. A zero point still gets a
            // thin slice, and an all-zero series never sums to 0. Example: -3 and 1 give 3π/2 and
            // π/2.
            if (value == 0.0) return 0.01;
            return Math.Abs(value);
        }

        /// <summary>
        /// Gets the scaled slice space.
        /// </summary>
        private double GetScaledSliceSpace(double spacing)
        {
            // Example: Spacing 100 gives 0.2 rad and Spacing 25 gives 0.05 rad. ArrangePrimitives
            // takes half of this off each end of a slice.
            return (spacing / 100) * SliceSpacingCoef;
        }
    }
}
