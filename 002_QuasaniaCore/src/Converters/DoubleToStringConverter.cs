using System;
using System.Globalization;
using System.Linq;
using System.Windows.Data;

namespace Quasania.Core.Converters
{
    /// <summary>
    /// Converter that formats double values to strings with appropriate precision
    /// </summary>
    public class DoubleToStringConverter : IValueConverter
    {
        /// <summary>
        /// The converter keeps state between calls, so each binding needs its own instance; a
        /// shared instance would mix text from different fields.
        /// </summary>
        private string _lastConvertedValue = "0";

        /// <summary>
        /// The text the user last typed, shown instead of reformatting when the source echoes back
        /// the same value.
        /// </summary>
        private string _lastConvertBackValue = "0";

        /// <summary>
        /// Converts a double to a string with appropriate decimal places
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
           // When the value formats to the last converted text, the typed text is shown instead,
           // so leading zeros the user typed are kept when the source echoes the value.
           if (value is double dblValue)
            {
                // If the double value matches the last converted value, return the text last entered by the user
                // This avoids conversion problems with small numbers.
                if (dblValue.ToString(culture) == _lastConvertedValue)
                    return _lastConvertBackValue;

                // Try to preserve as much precision as possible
                string stringValue = dblValue.ToString("R", culture);

                // Clean up formatting: remove trailing zeros and decimal separator if needed
                if (stringValue.Contains(culture.NumberFormat.NumberDecimalSeparator))
                {
                    // Zeros are trimmed only when a separator is present, so "100" keeps its
                    // zeros.
                    stringValue = stringValue.TrimEnd('0');

                    // Remove decimal separator if it's the last character
                    if (stringValue.EndsWith(culture.NumberFormat.NumberDecimalSeparator))
                    {
                        // Removes a single character, which assumes a one-character decimal
                        // separator.
                        stringValue = stringValue.Substring(0, stringValue.Length - 1);
                    }
                }

                _lastConvertedValue = stringValue;
                _lastConvertBackValue = stringValue;

                return stringValue;
            }

            // Non-double input, including null, shows the previous text again.
            return _lastConvertedValue;
        }

        /// <summary>
        /// Converts a string back to a double
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is string stringValue)
            {
                // Handle empty or null strings
                if (string.IsNullOrEmpty(stringValue))
                {
                    // An empty field resets both caches and writes 0.
                    _lastConvertedValue = "0";
                    _lastConvertBackValue = "0";
                    return 0.0;
                }

                // Trim whitespace
                stringValue = stringValue.Trim();

                // Handle partially entered values that can't be converted yet
                var decimalSeparator = culture.NumberFormat.NumberDecimalSeparator[0];

                // A lone negative zero is still being typed
                if (stringValue == "-0")
                {
                    // DoNothing leaves the source unchanged while the user is still typing, so the
                    // text box is not overwritten mid-entry.
                    return Binding.DoNothing;
                }

                // If the text ends with a decimal separator, don't convert yet
                if (stringValue.EndsWith(decimalSeparator.ToString()))
                {
                    return Binding.DoNothing;
                }

                var indexDecimalSeparator = stringValue.IndexOf(decimalSeparator);

                if (indexDecimalSeparator >= 0)
                {
                    var stringAfterDecimalSeparator = stringValue.Substring(indexDecimalSeparator + 1);

                    if (stringAfterDecimalSeparator.Length > 0)
                    {
                        // Trailing zeros after the separator are kept as typed: the echo of "1.50"
                        // matches the cached "1.5" and shows the typed text again.
                        if (stringAfterDecimalSeparator.All(c => c == '0')
                            || stringAfterDecimalSeparator.EndsWith("0"))
                        {
                            if (double.TryParse(stringValue, NumberStyles.Float, culture, out double resultWithZeros))
                            {
                                _lastConvertedValue = resultWithZeros.ToString(culture);
                                _lastConvertBackValue = stringValue;
                                return resultWithZeros;
                            }

                            return Binding.DoNothing;
                        }
                    }
                }

                //Start with zero and fill in the values after the comma
                if (_lastConvertedValue == "0" &&
                    stringValue.Length >= 1 && stringValue.StartsWith("0") && !stringValue.StartsWith("0,"))
                {
                    // Leading zeros are stripped only when the last value was "0": typing "05"
                    // sends 5 and caches "5", so the echo shows "05" again.
                    for (int i = 0; i < stringValue.Length; i++)
                    {
                        if (stringValue[i] != '0')
                        {
                            var valueTrimmedByZero = stringValue.Substring(i);

                            // Stops at a non-digit such as a separator, leaving such inputs to the
                            // standard parse below.
                            if (valueTrimmedByZero.Length > 0 && !char.IsDigit(valueTrimmedByZero[0]))
                                break;

                            if (double.TryParse(valueTrimmedByZero, NumberStyles.Float,
                                            culture, out double resultTrimmedByZero))
                            {
                                _lastConvertedValue = valueTrimmedByZero;
                                _lastConvertBackValue = stringValue;
                                return resultTrimmedByZero;
                            }

                            break;
                        }
                    }
                }

                // If the text is an integer with leading zeros, don't convert yet
                if (stringValue.Length > 1 && stringValue[0] == '0' && indexDecimalSeparator == -1 && stringValue != "0")
                    return Binding.DoNothing;

                // Standard conversion for complete values
                if (double.TryParse(stringValue, NumberStyles.Float, culture, out double result))
                {
                    // Both caches hold the typed text, so the echo of this value shows it
                    // verbatim.
                    _lastConvertedValue = stringValue;
                    _lastConvertBackValue = stringValue;
                    return result;
                }

                return Binding.DoNothing; // Value remains not converted if entry is invalid
            }

            return 0.0;
        }
    }
}
