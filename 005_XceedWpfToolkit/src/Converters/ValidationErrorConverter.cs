/*
 * Turns a ValidationError into its ErrorContent and remembers it, so input that is not a
 * ValidationError, such as null, returns the last content seen, or null before any has been seen.
 */
using System;
using System.Globalization;
using System.Windows.Controls;
using System.Windows.Data;

namespace Xceed.Wpf.Toolkit.Converters
{
  public class ValidationErrorConverter : IValueConverter
  {
    private object _lastValue;
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
      var err = value as ValidationError;
      if (err == null)
        return _lastValue;
      _lastValue = err.ErrorContent;
      return err.ErrorContent;
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
      throw new NotImplementedException();
    }
  }
}
