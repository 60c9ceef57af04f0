using System;
using System.Globalization;
using System.Windows.Data;
using Quasania.Core.Managers;

namespace Quasania.Core.Converters
{
    /// <summary>
    /// Converts enum values to their localized string representations.
    /// Used for consistent display of enum values throughout the UI.
    /// </summary>
    public class EnumLocalizationConverter : IValueConverter
    {
        /// <summary>
        /// Gets the localized string for an enum value.
        /// </summary>
        /// <param name="enumValue">The enum value to localize.</param>
        /// <returns>The localized string or empty string if not found.</returns>
        private string GetLocalizedEnum(Enum enumValue)
        {
            Type enumType = enumValue.GetType();

            // The resource key is "Enum" + type name + member name; for MyEnum.Value it is
            // "EnumMyEnumValue". A combined flags value formats as "A, B" and needs a key
            // containing that text.
            if (ResourceManager.Instance.Contains($"Enum{enumType.Name}{enumValue}"))
            {
                return ResourceManager.Instance.GetString($"Enum{enumType.Name}{enumValue}");
            }
            else
            {
                // A missing key shows blank text rather than the member name.
                return "";
            }
        }

        /// <summary>
        /// Converts an enum value to its localized string representation.
        /// </summary>
        /// <param name="value">The enum value to convert.</param>
        /// <param name="targetType">The target type (not used).</param>
        /// <param name="parameter">Additional parameter (not used).</param>
        /// <param name="culture">Culture info (not used).</param>
        /// <returns>The localized string or empty string if not found.</returns>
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

            return GetLocalizedEnum(enumValue);
        }

        /// <summary>
        /// Converts a localized string back to an enum value (not supported).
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
