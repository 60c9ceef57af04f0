// Stand-in for the Extended WPF Toolkit type of the same name, written from its callers in this
// tree (005_XceedWpfToolkit: AngleArc, GaugePie); not the library's code.
using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Shapes;

namespace Xceed.Wpf.Toolkit.Primitives
{
  /// <summary>
  /// A shape that draws itself: it builds the pen from its stroke properties and lets a derived
  /// shape give its geometry bounds and natural size.
  /// </summary>
  public abstract class ShapeBase : Shape
  {
    protected ShapeBase()
    {
    }

    /// <summary>
    /// The bounds of the defining geometry; by default those of DefiningGeometry.
    /// </summary>
    internal virtual Rect GetDefiningGeometryBounds()
    {
      Geometry geometry = this.DefiningGeometry;
      return ( geometry != null ) ? geometry.Bounds : Rect.Empty;
    }

    /// <summary>
    /// The size the shape asks for: its geometry bounds grown by the stroke.
    /// </summary>
    internal virtual Size GetNaturalSize()
    {
      Rect bounds = this.GetDefiningGeometryBounds();
      double thickness = this.GetStrokeThickness();
      if( bounds.IsEmpty )
        return new Size( thickness, thickness );

      return new Size( Math.Max( bounds.Right + thickness / 2, 0 ), Math.Max( bounds.Bottom + thickness / 2, 0 ) );
    }

    /// <summary>
    /// The pen drawn with Stroke and the stroke settings; null when there is no stroke or it has
    /// no thickness.
    /// </summary>
    internal Pen GetPen()
    {
      double thickness = this.GetStrokeThickness();
      if( thickness == 0 )
        return null;

      var pen = new Pen( this.Stroke, thickness )
      {
        StartLineCap = this.StrokeStartLineCap,
        EndLineCap = this.StrokeEndLineCap,
        DashCap = this.StrokeDashCap,
        LineJoin = this.StrokeLineJoin,
        MiterLimit = this.StrokeMiterLimit
      };

      DoubleCollection dashes = this.StrokeDashArray;
      if( dashes != null && dashes.Count > 0 )
      {
        pen.DashStyle = new DashStyle( dashes, this.StrokeDashOffset );
      }
      return pen;
    }

    /// <summary>
    /// The stroke's thickness by its magnitude; 0 without a Stroke or for a NaN or infinite
    /// thickness.
    /// </summary>
    internal double GetStrokeThickness()
    {
      if( this.Stroke == null )
        return 0d;

      double thickness = Math.Abs( this.StrokeThickness );
      return ( double.IsNaN( thickness ) || double.IsInfinity( thickness ) ) ? 0d : thickness;
    }
  }
}
