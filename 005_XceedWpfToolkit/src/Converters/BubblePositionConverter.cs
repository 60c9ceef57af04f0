using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;

namespace Xceed.Wpf.Toolkit.Converters
{
  /// <summary>
  /// Converts the values to the position of the 'value bubble'.
  /// It is a multiConverter: the four values are the thumb width, the thumb height,
  /// the bubble width and the bubble height.
  /// The MaterialSlider is passed as parameter; its Orientation and its
  /// MaterialSlider.BubbleLocation (Over or not) decide where the bubble is placed.
  /// </summary>
  public class BubblePositionConverter : System.Windows.Data.IMultiValueConverter
  {
    public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
    {
      // Any unset value, a wrong value count, or a parameter that is not a MaterialSlider yields
      // an identity transform.
      if (values.Count() == 4 && values[0] != DependencyProperty.UnsetValue && values[1] != DependencyProperty.UnsetValue
       && values[2] != DependencyProperty.UnsetValue && values[3] != DependencyProperty.UnsetValue && parameter is MaterialSlider)
      {
        double thumbWidth = (double)values[0];
        double thumbHeight = (double)values[1];
        double width = (double)values[2];
        double height = (double)values[3];
        MaterialSlider mbSlider = (MaterialSlider)parameter;
        // Any BubbleLocation other than Over places the bubble beyond the thumb.
        bool isExternalAndOver = mbSlider.BubbleLocation == MaterialSliderBubbleLocationEnum.Over;

        if (mbSlider.Orientation == Orientation.Horizontal)
        {
          // Horizontal: the bubble is centered over the thumb, and Over lifts it by its own
          // height. For example, thumb 20 and bubble 40 give X = -20 + 10 = -10.
          return new TranslateTransform(-(width / 2) + (thumbWidth / 2), isExternalAndOver ? -height : thumbHeight);
        }
        else
        {
          // Vertical: Over shifts the bubble left by its own width; otherwise it sits right of the
          // thumb. It is centered vertically.
          return new TranslateTransform(isExternalAndOver ? -width : thumbWidth, -(height / 2) + (thumbHeight / 2));
        }
      }
      return new TranslateTransform();
    }

    public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
    {
      return null;
    }
  }
}
