/*
 * Decides whether one rating item counts as selected, either by value or by hover. Item numbers
 * start at 1 and are reversed for right-filling horizontal or up-filling vertical ratings, as in
 * the opacity-mask converter. A null parameter compares the rating value with the item's slice,
 * and "HOVER" checks which item is under the mouse.
 */
using Microsoft.Win32;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace Xceed.Wpf.Toolkit.Converters
{
  public class RatingItemSelectedConverter : IMultiValueConverter
  {
    public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
    {
      bool inversed = false;
      int itemIndex = (int)values[0];
      int itemsCount = (int)values[1];
      RatingFillDirection fillDirection = (RatingFillDirection)values[2];
      RatingOrientation orientation = (RatingOrientation)values[3];

      int index = itemIndex;
      if ((orientation == RatingOrientation.Horizontal && fillDirection == RatingFillDirection.Right) ||
          (orientation == RatingOrientation.Vertical && fillDirection == RatingFillDirection.Up))
      {
        inversed = true;
        index = itemsCount - (itemIndex - 1);
      }

      if (parameter == null)
      {
        double val = (double)values[4];
        RatingValueType valueType = (RatingValueType)values[5];
        // An Exact value counts items, so it becomes a fraction of itemsCount like a Percent value.
        if (valueType == RatingValueType.Exact)
          val = val / itemsCount;

        // The item is selected once the value passes its lower bound; with 5 items and a value of
        // 0.46, item 3 (bound 0.4) is selected and item 4 (bound 0.6) is not.
        double indexValue = index > 1 ? (index - 1d) / itemsCount : 0;

        if (val <= indexValue)
          return false;
        return true;
      }

      if (parameter.ToString().ToUpper() == "HOVER")
      {
        bool isMouseOver = (bool)values[4];
        ItemCollection items = (ItemCollection)values[5];
        if (isMouseOver)
        {
          // Scans the items before this one in fill order, taken from the end of the collection
          // when reversed; if any of them is under the mouse, this item lies past it and returns
          // false, so the hovered item and those before it return true.
          for (int i = 0; i < index - 1; i++)
          {
            RatingItem item;
            if (!inversed)
            {
              item = items[i] as RatingItem;
            }
            else
            {
              item = items[itemsCount - 1 - i] as RatingItem;
            }
            if (item.IsMouseOver)
            {
              return false;
            }
          }
          return true;
        }
        else
        {
          return false;
        }
      }

      // Any parameter other than HOVER, in any letter case, returns false.
      return false;
    }

    public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
    {
      throw new NotImplementedException();
    }
  }
}
