using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace Quasania.Core.Converters
{
    /// <summary>
    /// Converts a double value to a string format and back, preserving all representation of the number
    /// </summary>
    public class DoubleFormatConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null)
                return string.Empty;

            // Fallback to current culture if no culture is specified
            culture = culture ?? CultureInfo.CurrentCulture;

            double doubleValue;
            // Common numeric types are widened directly; strings are reformatted rather than
            // parsed into a number, so the result is always a string.
            if (value is double d) doubleValue = d;
            else if (value is float f) doubleValue = f;
            else if (value is decimal decimalValue) doubleValue = (double)decimalValue;
            else if (value is int i) doubleValue = i;
            else if (value is string str) return ConvertFromString(str, culture);
            else
            {
                try
                {
                    // Other types go through IConvertible; anything that cannot convert is shown
                    // as its own ToString text.
                    doubleValue = System.Convert.ToDouble(value, culture); // Safe conversion
                }
                catch
                {
                    return value.ToString(); // Fallback: Return the raw value as a string if conversion fails
                }
            }

            return FormatDouble(doubleValue, culture);
        }

        /// <summary>
        /// Helper to process string input
        /// </summary>
        private string ConvertFromString(string input, CultureInfo culture)
        {
            // Blank or whitespace input is returned unchanged, not as "0".
            if (string.IsNullOrWhiteSpace(input))
                return input;

            // Try to parse the value in the given culture
            if (double.TryParse(input, NumberStyles.Float, culture, out double result))
                return FormatDouble(result, culture);

            // Extract and normalize any numeric part from string
            input = input.Trim();

            // Handle legacy or invariant formats more robustly
            if (input.Contains('.') || input.Contains(','))
            {
                // Try normalizing to invariant format (e.g., "2,43" → "2.43")
                if (double.TryParse(input.Replace(',', '.'), NumberStyles.Float, CultureInfo.InvariantCulture, out result))
                    return FormatDouble(result, culture);
            }

            // Fallback: return the trimmed input
            return input;
        }

        /// <summary>
        /// Nonzero values below 1e-5 in magnitude are written in fixed notation instead of exponent
        /// form. Example: 1E-07 gives format "F7" and the text "0.0000001".
        /// </summary>
        private string FormatDouble(double value, CultureInfo culture)
        {
            // For extremely small values, preserve as is with full precision
            if (Math.Abs(value) > 0 && Math.Abs(value) < 0.00001)
            {
                // Print the raw value with all available precision
                string rawValue = value.ToString("R", CultureInfo.InvariantCulture);

                // If it's already in scientific notation
                if (rawValue.Contains("E"))
                {
                    // Parse the number and exponent
                    string[] parts = rawValue.Split('E');
                    // Values in this range whose "R" text has no exponent fall through to the G17
                    // format below.
                    if (parts.Length == 2 && int.TryParse(parts[1], out int exponent))
                    {
                        // Create custom format with enough decimal places
                        int pointIndex = parts[0].IndexOf('.');
                        int mantissaDecimals = pointIndex < 0 ? 0 : parts[0].Length - pointIndex - 1;
                        string customFormat = $"F{Math.Abs(exponent) + mantissaDecimals}";
                        string formattedValue = value.ToString(customFormat, culture);

                        // Remove trailing zeros and decimal separator
                        formattedValue = formattedValue.TrimEnd('0');
                        // F output always has a decimal part here, so trimming zeros cannot eat
                        // integer digits; only the dangling separator is removed.
                        if (formattedValue.EndsWith(culture.NumberFormat.NumberDecimalSeparator))
                        {
                            formattedValue = formattedValue.Substring(0, formattedValue.Length - culture.NumberFormat.NumberDecimalSeparator.Length);
                        }

                        return formattedValue;
                    }
                }
            }

            // Default formatting with full precision preservation
            return value.ToString("G17", culture);
        }

        /// <summary>
        /// Parsing uses the binding culture only; the comma-to-point fallback used in Convert is
        /// not applied here.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // When converting back, preserve the exact string representation
            if (value is string stringValue && double.TryParse(stringValue, NumberStyles.Float, culture, out double result))
                return result;

            // Fallback for unconvertable values
            try
            {
                return System.Convert.ChangeType(value, targetType, culture);
            }
            catch
            {
                // Any failure is reported as unset, so unparsable text is rejected and the source is left as is.
                return DependencyProperty.UnsetValue;
            }
        }
    }
}
