using System;
using System.Globalization;
using System.Windows.Data;

namespace Quasania.Core.Converters
{
    /// <summary>
    /// Converts enum values to their descriptive string representations.
    /// Used primarily for displaying enum values in the UI with more user-friendly descriptions.
    /// </summary>
    public class EnumDescriptionConverter : IValueConverter
    {
        /// <summary>
        /// Gets the description attribute value for an enum value.
        /// </summary>
        /// <param name="enumValue">The enum value to get the description for.</param>
        /// <returns>The description from the DescriptionAttribute or the enum's string representation.</returns>
        private string GetEnumDescription(Enum enumValue)
        {
            // GetField finds a member only for a value with a single named member; an undefined or
            // combined flags value yields null here.
            var fieldInfo = enumValue.GetType().GetField(enumValue.ToString());
            if (fieldInfo == null)
            {
                return enumValue.ToString();
            }
            // Precondition: the first attribute on each described member must be a
            // DescriptionAttribute, because only attribs[0] is read and cast.
            var attribs = fieldInfo.GetCustomAttributes(false);

            if (attribs.Length == 0)
            {
                // Members with no attributes show their plain name.
                return enumValue.ToString();
            }

            return (attribs[0] as System.ComponentModel.DescriptionAttribute).Description;
        }

        /// <summary>
        /// Converts an enum value to its description string.
        /// </summary>
        /// <param name="value">The enum value to convert.</param>
        /// <param name="targetType">The target type (not used).</param>
        /// <param name="parameter">Additional parameter (not used).</param>
        /// <param name="culture">Culture info (not used).</param>
        /// <returns>The description string or empty string if null.</returns>
        object IValueConverter.Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null)
            {
                return "";
            }

            // An empty string counts as no selection; any other value that is not an enum throws
            // InvalidCastException at the cast below.
            if (value is string stringValue && string.IsNullOrEmpty(stringValue))
            {
                return "";
            }

            Enum enumValue = (Enum)value;

            return GetEnumDescription(enumValue);
        }

        /// <summary>
        /// Converts a description string back to an enum value (not supported).
        /// </summary>
        /// <param name="value">The value to convert back.</param>
        /// <param name="targetType">The target type (not used).</param>
        /// <param name="parameter">Additional parameter (not used).</param>
        /// <param name="culture">Culture info (not used).</param>
        /// <returns>An empty string (conversion back is not supported).</returns>
        object IValueConverter.ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Returns an empty string rather than Binding.DoNothing, so a two-way binding would
            // push "" back to the source.
            return string.Empty;
        }
    }
}
