/*
 * Builds a TranslateTransform one item's size long: "Previous" moves back and "Next" moves
 * forward, horizontally by the width for Top or Bottom docking and vertically by the height for
 * Left or Right.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Media;
using System.Windows.Controls;

namespace Xceed.Wpf.Toolkit.Converters
{
  public class TranslateSelectedTabItemConverter : System.Windows.Data.IMultiValueConverter
  {
    #region Public methods

    public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
    {
      double actualWidth = ( double )values[ 0 ];
      double actualHeight = ( double )values[ 1 ];
      var dock = ( Dock )values[ 2 ];

      if (parameter.ToString().Equals("Previous"))
      {
        if( dock == Dock.Top || dock == Dock.Bottom )
        {
          // Example: a 200-wide item docked Top gives (-200,0) for Previous and (200,0) for Next.
          return new TranslateTransform(-actualWidth, 0);
        }

        return new TranslateTransform(0, -actualHeight);
      }

      if (parameter.ToString().Equals("Next"))
      {
        if( dock == Dock.Top || dock == Dock.Bottom )
        {
          return new TranslateTransform( actualWidth, 0 );
        }

        return new TranslateTransform(0, actualHeight);
      }

      // Any other parameter gives null.
      return null;
    }

    public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
    {
      throw new System.NotImplementedException();
    }

    #endregion
  }
}
