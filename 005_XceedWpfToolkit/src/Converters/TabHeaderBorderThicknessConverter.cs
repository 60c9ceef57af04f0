/*
 * Zeroes the edge of a tab header's border thickness that lies opposite the Dock side it is given,
 * leaving the other three edges as they are.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;

namespace Xceed.Wpf.Toolkit.Converters
{
  public class TabHeaderBorderThicknessConverter : System.Windows.Data.IMultiValueConverter
  {
    #region Public methods

    public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
    {
      var borderThickness = ( Thickness )values[ 0 ];
      var dock = ( Dock )values[ 1 ];

      switch( dock )
      {
        case Dock.Top:
          {
            // Example: a thickness of (1,2,3,4) docked Top becomes (1,2,3,0); Bottom, Left and
            // Right zero the top, right and left edges instead.
            return new Thickness(borderThickness.Left, borderThickness.Top, borderThickness.Right, 0);
          }
        case Dock.Bottom:
          {
            return new Thickness(borderThickness.Left, 0, borderThickness.Right, borderThickness.Bottom);
          }
        case Dock.Left:
          {
            return new Thickness(borderThickness.Left, borderThickness.Top, 0, borderThickness.Bottom);
          }
        case Dock.Right:
          {
            return new Thickness(0, borderThickness.Top, borderThickness.Right, borderThickness.Bottom);
          }
      }

      // A Dock value outside the four named ones returns null.
      return null;
    }

    public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
    {
      throw new System.NotImplementedException();
    }

    #endregion
  }
}
