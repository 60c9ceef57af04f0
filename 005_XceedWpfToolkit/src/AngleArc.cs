/*
 * Draws a ring segment between StartAngle and EndAngle, in degrees, with each angle shifted by -90
 * before it is passed to EllipseHelper. ArrangeOverride fixes the outer bounds in _rect.
 * DefiningGeometry builds a closed figure from those bounds each time it is read: an outer arc, a
 * radial line, an inner arc back, and an automatic closing line. OnRender draws that figure with
 * Fill and the pen. All three properties are AffectsRender, so changing any of them redraws the
 * shape.
 */
namespace Xceed.Wpf.Toolkit
{
  using System;
  using System.Windows;
  using System.Windows.Media;
  using Xceed.Wpf.Toolkit.Core.Utilities;
  using Xceed.Wpf.Toolkit.Primitives;

  public class AngleArc : ShapeBase
  {
    public AngleArc()
    {
    }

    public double StartAngle
    {
      get
      {
        return ( double )this.GetValue( AngleArc.StartAngleProperty );
      }

      set
      {
        this.SetValue( AngleArc.StartAngleProperty, value );
      }
    }

    public double EndAngle
    {
      get
      {
        return ( double )this.GetValue( AngleArc.EndAngleProperty );
      }

      set
      {
        this.SetValue( AngleArc.EndAngleProperty, value );
      }
    }

    public double Thickness
    {
      get
      {
        return ( double )this.GetValue( AngleArc.ThicknessProperty );
      }

      set
      {
        this.SetValue( AngleArc.ThicknessProperty, value );
      }
    }

    public static readonly DependencyProperty StartAngleProperty = DependencyProperty.Register( "StartAngle",
    typeof( double ), typeof( AngleArc ),
    new FrameworkPropertyMetadata( ( double )0.0, FrameworkPropertyMetadataOptions.AffectsRender ) );

    public static readonly DependencyProperty EndAngleProperty = DependencyProperty.Register( "EndAngle",
      typeof( double ), typeof( AngleArc ),
      new FrameworkPropertyMetadata( ( double )10.0, FrameworkPropertyMetadataOptions.AffectsRender ) );

    public static readonly DependencyProperty ThicknessProperty = DependencyProperty.Register( "Thickness",
      typeof( double ), typeof( AngleArc ),
      new FrameworkPropertyMetadata( ( double )5.0, FrameworkPropertyMetadataOptions.AffectsRender ) );


    protected override Geometry DefiningGeometry
    {
      get
      {
        // _rect stays Empty until the first arrange, so no geometry exists before layout.
        if( _rect.IsEmpty )
          return Geometry.Empty;

        if( StartAngle == EndAngle )
          return Geometry.Empty;

        double angle = 0;

        // The sweep wraps past 360. For example, StartAngle 300 and EndAngle 30 give 360 - 300 +
        // 30 = 90 degrees.
        if( EndAngle < StartAngle )
          angle = 360 - StartAngle + EndAngle;
        else
          angle = EndAngle - StartAngle;

        // A full circle would put the arc's end point on its start point, and an ArcSegment
        // between identical points draws nothing, so the sweep is capped just short of 360.
        if( angle >= 360 )
          angle = 359.9;

        // Store Outer Start/End
        Point startPoint = EllipseHelper.PointOfRadialIntersection( _rect, StartAngle - 90 );
        Point endPoint = EllipseHelper.PointOfRadialIntersection( _rect, ( StartAngle + angle ) - 90 );

        PathSegmentCollection segments = new PathSegmentCollection();

        // IsLargeArc selects the longer of the two possible arcs between the points, which is
        // needed once the sweep exceeds 180 degrees.
        bool isLarge = angle > 180;

        // The outer edge runs clockwise from the start angle to the end angle.
        ArcSegment segment0 = new ArcSegment();
        segment0.Point = endPoint;
        segment0.Size = new Size( _rect.Width / 2, _rect.Height / 2 );
        segment0.IsLargeArc = isLarge;
        segment0.SweepDirection = SweepDirection.Clockwise;

        segments.Add( segment0 );

        // Outer Join
        Rect innerBounds = new Rect(
          _rect.Left + Thickness,
          _rect.Top + Thickness,
          Math.Max( 0, _rect.Width - Thickness * 2 ),
          Math.Max( 0, _rect.Height - Thickness * 2 ) );

        // The inner ellipse is the outer bounds shrunk by Thickness on every side, with size
        // clamped at zero. For example, a width of 100 with Thickness 5 gives an inner width of
        // 90.
        Point innerEnd = EllipseHelper.PointOfRadialIntersection( innerBounds, ( StartAngle + angle ) - 90 );
        // A radial line from the outer end point in to the inner end point.
        LineSegment segment1 = new LineSegment( innerEnd, true );

        segments.Add( segment1 );

        Point innerStart = EllipseHelper.PointOfRadialIntersection( innerBounds, StartAngle - 90 );
        // The inner edge is traced back counterclockwise, so the figure returns toward startPoint.
        ArcSegment segment2 = new ArcSegment();
        segment2.Point = innerStart;
        segment2.Size = new Size( innerBounds.Width / 2, innerBounds.Height / 2 );
        segment2.IsLargeArc = isLarge;
        segment2.SweepDirection = SweepDirection.Counterclockwise;

        segments.Add( segment2 );

        // Closing line is automatic
        PathFigureCollection figures = new PathFigureCollection();
        // Passing closed=true adds the line from innerStart back to the outer startPoint.
        PathFigure figure = new PathFigure( startPoint, segments, true );

        figures.Add( figure );
        PathGeometry pGeometry = new PathGeometry( figures );

        return pGeometry;
      }
    }

    /// <summary>
    /// Each read returns a newly built geometry rather than a cached one.
    /// </summary>
    public override Geometry RenderedGeometry
    {
      get
      {
        return this.DefiningGeometry;
      }
    }

    /// <summary>
    /// The desired size is only the stroke thickness; the arc scales to whatever size it is
    /// arranged at.
    /// </summary>
    protected override Size MeasureOverride( Size constraint )
    {
      return this.GetNaturalSize();
    }

    protected override Size ArrangeOverride( Size finalSize )
    {
      // Half the pen lies outside the geometry, so the bounds are inset by that amount. For
      // example, StrokeThickness 2 in a 100x100 slot gives the rect (1, 1, 98, 98).
      double halfPenWidth = Math.Abs( this.StrokeThickness ) * 0.5;

      _rect = new Rect( halfPenWidth, halfPenWidth, Math.Max( 0, finalSize.Width - Math.Abs( this.StrokeThickness ) ), Math.Max( 0, finalSize.Height - Math.Abs( this.StrokeThickness ) ) );

      return finalSize;
    }

    protected override void OnRender( DrawingContext drawingContext )
    {
      if( _rect.IsEmpty )
        return;

      Pen pen = this.GetPen();
      drawingContext.DrawGeometry( this.Fill, pen, this.RenderedGeometry );
    }

    internal override Rect GetDefiningGeometryBounds()
    {
      return _rect;
    }

    internal override Size GetNaturalSize()
    {
      double thickness = this.GetStrokeThickness();
      return new Size( thickness, thickness );
    }

    /// <summary>
    /// Outer bounds of the arc, set in ArrangeOverride and read by DefiningGeometry and OnRender.
    /// </summary>
    private Rect _rect = Rect.Empty;
  }
}
