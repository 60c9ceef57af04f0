using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace Xceed.Wpf.Toolkit.Converters
{
  /// <summary>
  /// Turns a progress value with its minimum and maximum into the sweep of a circular indicator,
  /// in degrees: 0 at the minimum, 360 at the maximum, clamped between them. An empty range gives 0.
  /// </summary>
  public class ProgressToAngleConverter : IMultiValueConverter
  {
    public object Convert( object[] values, Type targetType, object parameter, CultureInfo culture )
    {
      if( values.Length < 3 || !( values[ 0 ] is double ) || !( values[ 1 ] is double ) || !( values[ 2 ] is double ) )
        return 0d;

      double value = ( double )values[ 0 ];
      double minimum = ( double )values[ 1 ];
      double maximum = ( double )values[ 2 ];
      if( maximum <= minimum )
        return 0d;

      double fraction = Math.Max( 0d, Math.Min( 1d, ( value - minimum ) / ( maximum - minimum ) ) );
      return fraction * 360d;
    }

    public object[] ConvertBack( object value, Type[] targetTypes, object parameter, CultureInfo culture )
    {
      throw new NotSupportedException();
    }
  }
}
