// Stand-in for the Extended WPF Toolkit type of the same name, written from its callers in this
// tree (005_XceedWpfToolkit: AngleArc, GaugePie); not the library's code.
using System;
using System.Windows;

namespace Xceed.Wpf.Toolkit.Core.Utilities
{
  internal static class EllipseHelper
  {
    /// <summary>
    /// The point where a ray from the centre of the ellipse inscribed in the rectangle meets the
    /// ellipse. The angle is in degrees, 0 pointing right and growing clockwise (screen
    /// coordinates).
    /// </summary>
    public static Point PointOfRadialIntersection( Rect ellipseRect, double angle )
    {
      Point center = new Point( ellipseRect.Left + ellipseRect.Width / 2, ellipseRect.Top + ellipseRect.Height / 2 );
      double a = ellipseRect.Width / 2;
      double b = ellipseRect.Height / 2;
      double radians = angle * Math.PI / 180.0;
      double cos = Math.Cos( radians );
      double sin = Math.Sin( radians );

      double denominator = Math.Sqrt( b * b * cos * cos + a * a * sin * sin );
      double radius = ( denominator == 0 ) ? 0 : ( a * b ) / denominator;

      return new Point( center.X + radius * cos, center.Y + radius * sin );
    }
  }
}
