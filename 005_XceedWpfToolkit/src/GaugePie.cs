/*
 * Draws a pie slice or open arc inside the space its layout gives it, as a WPF shape.
 * ArrangeOverride stores an inset rectangle in _rect, and DefiningGeometry builds the slice from
 * that rectangle plus the StartAngle, EndAngle, SweepDirection and IsClosed properties each time
 * it is read. Every one of those properties is registered with AffectsRender, so a change redraws
 * through OnRender. Until the first arrange, _rect stays empty, no geometry is produced and
 * nothing is drawn.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using Xceed.Wpf.Toolkit.Core.Utilities;
using Xceed.Wpf.Toolkit.Primitives;

namespace Xceed.Wpf.Toolkit
{
  public class GaugePie : ShapeBase
  {
    #region Members
    /// <summary>
    /// Set by ArrangeOverride; it stays Empty until the first arrange, so drawing waits for layout.
    /// </summary>
    private Rect _rect = Rect.Empty;
    #endregion

    public GaugePie()
    {
    }

    #region Public Properties
    protected override Geometry DefiningGeometry
    {
      get
      {
        if( _rect.IsEmpty )
        {
          return Geometry.Empty;
        }

        // The sweep is the angle travelled from StartAngle to EndAngle in the chosen direction,
        // wrapping through 360. Clockwise, Start 300 and End 30 give 360 - 300 + 30 = 90, while
        // Start 30 and End 300 give 270.
        double sweepAngle = 0d;
        if( SweepDirection == SweepDirection.Clockwise )
        {
          sweepAngle = EndAngle < StartAngle ? 360d - StartAngle + EndAngle : EndAngle - StartAngle;
        }
        else
        {
          // Counterclockwise mirrors the clockwise case: Start 300 and End 30 give 270, while
          // Start 30 and End 300 give 90. With equal angles, such as both at the default 360, this
          // branch gives a full 360, but the clockwise branch gives 0.
          sweepAngle = EndAngle < StartAngle ? StartAngle - EndAngle : 360d - EndAngle + StartAngle;
        }

        // A single ArcSegment cannot draw a full turn because its start and end points would
        // coincide, so a whole ellipse is returned instead.
        if( sweepAngle >= 360 )
        {
          return new EllipseGeometry( _rect );
        }

        // The sign lets one formula place the end point for either direction. For example,
        // counterclockwise with Start 30 and a sweep of 90 passes 30 - 90 - 90 to the helper.
        double direction = SweepDirection == SweepDirection.Clockwise ? 1D : -1d;

        // Find location of first point.
        Point startPoint = Xceed.Wpf.Toolkit.Core.Utilities.EllipseHelper.PointOfRadialIntersection( _rect, StartAngle - 90.0 );

        // Find location of last point.
        Point endPoint = Xceed.Wpf.Toolkit.Core.Utilities.EllipseHelper.PointOfRadialIntersection( _rect, StartAngle + direction * sweepAngle - 90 );

        // define secondary segments to complete arc
        PathSegmentCollection segments = new PathSegmentCollection();

        // Over 180 degrees, the arc must take the long way between the two points. Otherwise
        // ArcSegment would pick the shorter of the two possible arcs.
        bool isLargeArc = sweepAngle > 180;

        // A closed slice begins at the center, so a line first runs out to the rim.
        if( IsClosed )
        {
          segments.Add( new LineSegment( startPoint, true ) );
        }

        ArcSegment arcSeg = new ArcSegment();
        arcSeg.Point = endPoint;
        // The radii are half the rectangle's sides, so the arc follows the ellipse inscribed in
        // _rect.
        arcSeg.Size = new Size( _rect.Width / 2, _rect.Height / 2 );
        arcSeg.IsLargeArc = isLargeArc;
        arcSeg.SweepDirection = SweepDirection;
        segments.Add( arcSeg );

        // The figure starts at the center for a closed slice.
        // Otherwise it starts at the first arc point.
        return new PathGeometry( new PathFigureCollection { new PathFigure( IsClosed ? _rect.Center() : startPoint, segments, IsClosed ) } );
      }
    }


    #region EndAngle Dependency Property
    public static readonly DependencyProperty EndAngleProperty = DependencyProperty.Register( "EndAngle", typeof( double ), typeof( GaugePie ),
    new FrameworkPropertyMetadata( 360.0, FrameworkPropertyMetadataOptions.AffectsRender ) );
    public double EndAngle
    {
      get
      {
        return ( double )GetValue( EndAngleProperty );
      }

      set
      {
        this.SetValue( EndAngleProperty, value );
      }
    }

    #endregion

    #region IsClosed Dependency Property
    public static readonly DependencyProperty IsClosedProperty = DependencyProperty.Register( "IsClosed", typeof( bool ), typeof( GaugePie ),
    new FrameworkPropertyMetadata( true, FrameworkPropertyMetadataOptions.AffectsRender ) );
    public bool IsClosed
    {
      get
      {
        return ( bool )GetValue( IsClosedProperty );
      }

      set
      {
        this.SetValue( IsClosedProperty, value );
      }
    }

    #endregion

    /// <summary>
    /// The geometry is rebuilt on every read and is not cached.
    /// </summary>
    public override Geometry RenderedGeometry
    {
      get
      {
        return DefiningGeometry;
      }
    }

    #region StartAngle Dependency Property
    public static readonly DependencyProperty StartAngleProperty = DependencyProperty.Register( "StartAngle", typeof( double ), typeof( GaugePie ),
    new FrameworkPropertyMetadata( 360.0, FrameworkPropertyMetadataOptions.AffectsRender ) );
    public double StartAngle
    {
      get
      {
        return ( double )GetValue( StartAngleProperty );
      }

      set
      {
        this.SetValue( StartAngleProperty, value );
      }
    }

    #endregion

    #region SweepDirection Dependency Property
    public static readonly DependencyProperty SweepDirectionProperty = DependencyProperty.Register( "SweepDirection", typeof( SweepDirection ), typeof( GaugePie ),
    new FrameworkPropertyMetadata( SweepDirection.Clockwise, FrameworkPropertyMetadataOptions.AffectsRender ) );
    public SweepDirection SweepDirection
    {
      get
      {
        return ( SweepDirection )GetValue( SweepDirectionProperty );
      }

      set
      {
        this.SetValue( SweepDirectionProperty, value );
      }
    }

    #endregion

    #endregion
    #region Protected Methods
    /// <summary>
    /// The pie asks only for room for its stroke, so its real size comes from what the parent
    /// grants in arrange.
    /// </summary>
    protected override Size MeasureOverride( Size constraint )
    {
      return GetNaturalSize();
    }

    /// <summary>
    /// The pen straddles the geometry's outline, so the rectangle is inset by half the stroke on
    /// each side. For example, a 100x100 size with StrokeThickness 4 gives the rect (2,2,96,96),
    /// and the stroke then stays within the bounds. Sizes smaller than the stroke clamp to zero.
    /// </summary>
    protected override Size ArrangeOverride( Size finalSize )
    {
      double offset = Math.Abs( StrokeThickness );

      double offset2 = offset / 2.0;

      _rect = new Rect(
          offset2,
          offset2,
          Math.Max( 0.0, finalSize.Width - offset ),
          Math.Max( 0.0, finalSize.Height - offset )
      );

      return finalSize;
    }

    /// <summary>
    /// Fill and the pen from GetPen are applied to the freshly built geometry.
    /// </summary>
    protected override void OnRender( DrawingContext drawingContext )
    {
      if( !( _rect.IsEmpty ) )
      {
        Pen pen = GetPen();
        drawingContext.DrawGeometry( Fill, pen, RenderedGeometry );
      }
    }

    internal override Rect GetDefiningGeometryBounds()
    {
      return _rect;
    }

    /// <summary>
    /// The natural size is a square whose side is the value from GetStrokeThickness.
    /// </summary>
    internal override Size GetNaturalSize()
    {
      double strokeThickness = GetStrokeThickness();
      return new Size( strokeThickness, strokeThickness );
    }

    #endregion
  }
}
