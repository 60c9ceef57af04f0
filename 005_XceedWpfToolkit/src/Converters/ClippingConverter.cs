/*
 * Builds a clip geometry from a width and a height: parameter "1" gives a rectangle from (0,0) to
 * (width,height), and parameter "2" the ellipse inscribed in that rectangle.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;

namespace Xceed.Wpf.Toolkit.Converters
{
  public class ClippingConverter : System.Windows.Data.IMultiValueConverter
  {
    public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
    {
      string type = (string)parameter;
      if (type == "1" && values.Count() == 2)
      {
        double width = (double)values[0];
        double height = (double)values[1];
        return new RectangleGeometry(new Rect(0, 0, width, height));
      }
      else if (type == "2" && values.Count() == 2)
      {
        // The ellipse is centered at half the width and half the height, with those same halves as
        // radii; for 200 by 100 that is center (100,50) with radii 100 and 50.
        double radiusX = (double)values[0] / 2;
        double centerY = (double)values[1] / 2;
        double centerX = (double)values[0] / 2;
        double radiusY = (double)values[1] / 2;

        return new EllipseGeometry(new Point(radiusX, centerY), centerX, radiusY);
      }
      return null;
    }

    public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
    {
      return null;
    }
  }
}
