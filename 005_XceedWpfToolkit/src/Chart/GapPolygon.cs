using System;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using System.Windows.Shapes;

namespace Xceed.Wpf.Toolkit.Chart
{
    /// <summary>
    /// Represents a specialized Polygon shape that supports optional smoothing with 
    /// Bezier curves.
    /// </summary>
    public class GapPolygon : Shape
    {
        /// <summary>
        /// Identifies the <see cref="Points" /> dependency property.
        /// </summary>
        public static readonly DependencyProperty PointsProperty =
            DependencyProperty.Register("Points", typeof(PointCollection), typeof(GapPolygon),
                new PropertyMetadata(null, OnGeometryChanged));

        /// <summary>
        /// Gets or sets the collection of points defining the polygon.
        /// </summary>
        public PointCollection Points
        {
            get { return (PointCollection)GetValue(PointsProperty); }
            set { SetValue(PointsProperty, value); }
        }

        /// <summary>
        /// Changing IsSmooth goes through OnGeometryChanged, like Points, so the shape is redrawn
        /// in the other path style.
        /// </summary>
        public static readonly DependencyProperty IsSmoothProperty =
            DependencyProperty.Register("IsSmooth", typeof(bool), typeof(GapPolygon),
                new PropertyMetadata(false, OnGeometryChanged));

        /// <summary>
        /// Gets or sets a value indicating whether the polygon edges should be smoothed 
        /// using Bezier curves between points.
        /// </summary>
        public bool IsSmooth
        {
            get { return (bool)GetValue(IsSmoothProperty); }
            set { SetValue(IsSmoothProperty, value); }
        }

        protected override Geometry DefiningGeometry
        {
            get
            {
                // Fewer than three points cannot enclose an area. The empty geometry makes
                // OnRender draw nothing.
                if (Points == null || Points.Count < 3)
                {
                    return Geometry.Empty;
                }

                var geometry = new PathGeometry();
                var pathFigure = new PathFigure
                {
                    StartPoint = Points[0],
                    IsClosed = true
                };

                // Calculate global min/max Y values for clamping
                double minY = Points.Min(p => p.Y);
                // A Bezier curve stays inside the hull of its end and control points. Clamping
                // control Y values to [minY, maxY] therefore keeps smoothed edges from
                // overshooting the highest or lowest point.
                double maxY = Points.Max(p => p.Y);

                if (IsSmooth)
                {
                    pathFigure.Segments.Add(new LineSegment(Points[1], true));

                    for (int i = 1; i < Points.Count - 2; i++)
                    {
                        // Example: p0 = (0,0), p1 = (10,10), p2 = (20,10) gives controlPoint1 =
                        // (13.33, 11.67) before clamping, and its Y is then clamped to maxY.
                        Point p0 = Points[i - 1];
                        Point p1 = Points[i];
                        Point p2 = Points[i + 1];
                        Point p3 = Points[i + 2];

                        // Calculate control points
                        Point controlPoint1 = new Point(
                            p1.X + (p2.X - p0.X) / 6,
                            Clamp(p1.Y + (p2.Y - p0.Y) / 6, minY, maxY)
                        );

                        Point controlPoint2 = new Point(
                            p2.X - (p3.X - p1.X) / 6,
                            Clamp(p2.Y - (p3.Y - p1.Y) / 6, minY, maxY)
                        );

                        // Add Bezier segment
                        var bezierSegment = new BezierSegment(controlPoint1, controlPoint2, p2, true);
                        pathFigure.Segments.Add(bezierSegment);
                    }

                    int lastIndex = Points.Count - 1;
                    pathFigure.Segments.Add(new LineSegment(Points[lastIndex], true));
                }
                else
                {
                    // Straight mode lists every point after the start. The closing edge back to
                    // Points[0] comes from IsClosed.
                    pathFigure.Segments.Add(new PolyLineSegment(Points.Skip(1), true));
                }

                geometry.Figures.Add(pathFigure);
                return geometry;
            }
        }

        private double Clamp(double value, double min, double max)
        {
            return Math.Max(min, Math.Min(value, max));
        }

        protected override void OnRender(DrawingContext dc)
        {
            // Draws the geometry here with Fill, Stroke and StrokeThickness. A new Pen is built on
            // every render.
            Pen pen = new Pen(Stroke, StrokeThickness);
            var geometry = DefiningGeometry;

            if (geometry != Geometry.Empty)
            {
               dc.DrawGeometry(Fill, pen, geometry);
            }
        }

        private static void OnGeometryChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var control = d as GapPolygon;
            if (control != null)
            {
                // Redraws the shape after Points or IsSmooth changes.
                control.InvalidateVisual();
            }
        }
    }
}
