/*
 * Computes an opacity mask showing how much of one rating item is filled. It takes the item's
 * number (the first item is 1), the rating value, the item count, the value type, the precision,
 * the fill direction and the orientation. From these it finds the fraction of this item's slice
 * that the value covers. That fraction becomes a two-stop LinearGradientBrush whose opaque white
 * part ends sharply at it.
 */
using System;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;

namespace Xceed.Wpf.Toolkit.Converters
{
  public class RatingItemActiveFillOpacityMaskBrushConverter : IMultiValueConverter
  {
    public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
    {
      int itemIndex = (int)values[0];
      double val = (double)values[1];
      int itemsCount = (int)values[2];
      RatingValueType valueType = (RatingValueType)values[3];
      RatingPrecision precision = (RatingPrecision)values[4];
      RatingFillDirection fillDirection = (RatingFillDirection)values[5];
      RatingOrientation orientation = (RatingOrientation)values[6];

      if ((orientation == RatingOrientation.Horizontal && fillDirection == RatingFillDirection.Right) ||
          (orientation == RatingOrientation.Vertical && fillDirection == RatingFillDirection.Up))
      {
        // For right-filling horizontal or up-filling vertical ratings the numbering is reversed:
        // with 5 items, item 1 becomes 5 and item 5 becomes 1.
        itemIndex = itemsCount - (itemIndex - 1);
      }

      // An Exact value counts items (Rating stores the clicked item's number), so it is divided by
      // itemsCount before comparing; a Percent value is already the fraction.
      if (valueType == RatingValueType.Exact)
        val = val / itemsCount;

      double percent;
      // Item n owns the slice from (n-1)/itemsCount to n/itemsCount; with 5 items and an Exact
      // value of 2.3 (0.46), item 3's slice is 0.4 to 0.6, giving a raw 30 percent.
      double indexValue = itemIndex > 1 ? (itemIndex - 1d) / itemsCount : 0;
      double curIndexValue = ((double)itemIndex / itemsCount);

      if (val >= curIndexValue)
        percent = 100;
      else if (val <= indexValue)
        percent = 0;
      else
      {
        percent = ((val - indexValue) / (curIndexValue - indexValue)) * 100;
        // Exact precision rounds any partial fill up to a whole item, Half rounds up above 50 and
        // to 50 below it, and any other precision keeps the raw percentage.
        if (precision == RatingPrecision.Exact || (precision == RatingPrecision.Half && percent > 50))
          percent = 100;
        else if (precision == RatingPrecision.Half && percent < 50)
          percent = 50;
      }

      double offset = percent / 100;
      LinearGradientBrush gradientBrush = new LinearGradientBrush { StartPoint = new Point(0, 0) };

      switch (fillDirection)
      {
        case RatingFillDirection.Left:
          // Left and Up flip the offset so the white, visible part sits at the far end of the
          // brush, spanning offset to 1 instead of 0 to offset.
          offset = 1 - offset;
          gradientBrush.EndPoint = new Point(1, 0);
          gradientBrush.GradientStops.Add(new GradientStop(Colors.Transparent, offset));
          gradientBrush.GradientStops.Add(new GradientStop(Colors.White, offset));
          break;
        case RatingFillDirection.Right:
          gradientBrush.EndPoint = new Point(1, 0);
          gradientBrush.GradientStops.Add(new GradientStop(Colors.White, offset));
          gradientBrush.GradientStops.Add(new GradientStop(Colors.Transparent, offset));
          break;
        case RatingFillDirection.Up:
          offset = 1 - offset;
          gradientBrush.EndPoint = new Point(0, 1);
          gradientBrush.GradientStops.Add(new GradientStop(Colors.Transparent, offset));
          gradientBrush.GradientStops.Add(new GradientStop(Colors.White, offset));
          break;
        case RatingFillDirection.Down:
          gradientBrush.EndPoint = new Point(0, 1);
          gradientBrush.GradientStops.Add(new GradientStop(Colors.White, offset));
          gradientBrush.GradientStops.Add(new GradientStop(Colors.Transparent, offset));
          break;
      }

      return gradientBrush;
    }

    public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
    {
      throw new NotImplementedException();
    }
  }
}
