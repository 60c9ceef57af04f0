/*
 * Shows the tab scrolling buttons only when the tab headers need more room than the space
 * available. It sums the widths of the FrameworkElement items in the list, or their heights when
 * the parameter is "v".
 */
using System;
using System.Collections;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Data;

namespace Xceed.Wpf.Toolkit.Converters
{
  public class TabControlScrollingButtonVisibilityConverter : System.Windows.Data.IMultiValueConverter
  {
    #region Public methods

    public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
    {
      double actualSize = ( double )values[ 0 ];
      var items = ( IList )values[ 1 ];
      string orientation = parameter as string;

      var isHorizontal = orientation != "v";

      // A panel not yet measured, or an empty item list, hides the buttons.
      if( actualSize == 0 || items.Count == 0 )
      {
        return Visibility.Collapsed;
      }

      // Calculate size of the content. If scrolling is needed the button should be visible

      double contentWidth = items.OfType< FrameworkElement >().Sum(x => isHorizontal ? x.ActualWidth : x.ActualHeight );

      // Example: three 120-wide headers total 360, which exceeds an actual size of 300, so the
      // buttons show; items that are not FrameworkElements add nothing.
      return contentWidth > actualSize ? Visibility.Visible : Visibility.Collapsed;
    }

    public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
    {
      throw new System.NotImplementedException();
    }

    #endregion
  }
}
