// Stand-in for the Extended WPF Toolkit type of the same name, written from its callers in this
// tree (005_XceedWpfToolkit: StyleableWindow); not the library's code.
using System;
using System.Windows;
using Xceed.Wpf.Toolkit.Primitives;

namespace Xceed.Wpf.Toolkit.Core.Utilities
{
  internal static class WindowUtilities
  {
    /// <summary>
    /// Resizes the element by the drag of one resize thumb: the thumb's name says which edges move
    /// (Left, Top, Right, Bottom or a corner such as TopLeft). A left or top edge moves the position
    /// as well, so the opposite edge stays put. Min/Max width and height are respected.
    /// </summary>
    public static void ResizeWindow( WindowResizeDragEventArgs e, FrameworkElement element,
      Func<double> getLeft, Action<double> setLeft, Func<double> getTop, Action<double> setTop )
    {
      string thumb = e.ThumbID ?? string.Empty;
      double width = double.IsNaN( element.Width ) ? element.ActualWidth : element.Width;
      double height = double.IsNaN( element.Height ) ? element.ActualHeight : element.Height;

      if( thumb.Contains( "Left" ) )
      {
        double newWidth = WindowUtilities.Clamp( width - e.HorizontalChange, element.MinWidth, element.MaxWidth );
        setLeft( getLeft() + ( width - newWidth ) );
        element.Width = newWidth;
      }
      else if( thumb.Contains( "Right" ) )
      {
        element.Width = WindowUtilities.Clamp( width + e.HorizontalChange, element.MinWidth, element.MaxWidth );
      }

      if( thumb.Contains( "Top" ) )
      {
        double newHeight = WindowUtilities.Clamp( height - e.VerticalChange, element.MinHeight, element.MaxHeight );
        setTop( getTop() + ( height - newHeight ) );
        element.Height = newHeight;
      }
      else if( thumb.Contains( "Bottom" ) )
      {
        element.Height = WindowUtilities.Clamp( height + e.VerticalChange, element.MinHeight, element.MaxHeight );
      }
    }

    private static double Clamp( double value, double min, double max )
    {
      return Math.Max( min, Math.Min( max, Math.Max( 0d, value ) ) );
    }
  }
}
