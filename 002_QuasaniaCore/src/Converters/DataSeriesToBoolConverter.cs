using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Markup;
using Quasania.Chart.Enums;
using Quasania.Core.Classes;

namespace Quasania.Core.Converters
{
    /// <summary>
    /// Binds a radio button's checked state to a data series. Deriving from MarkupExtension lets it
    /// be used inline in XAML without declaring a resource.
    /// </summary>
    [ValueConversion(typeof(DataSeriesValue), typeof(bool))]
    public class DataSeriesToBoolConverter : MarkupExtension, IValueConverter
    {
        /// <summary>
        /// Converts a DataSeriesValue to a boolean.
        /// Returns true if the parameter name matches the value's name, false otherwise.
        /// </summary>
        /// <param name="value">The DataSeriesValue to convert.</param>
        /// <param name="targetType">The type to convert to.</param>
        /// <param name="parameter">The string name to compare against.</param>
        /// <param name="culture">The culture to use in the converter.</param>
        /// <returns>True or false based on the comparison.</returns>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (parameter is string parameterName && value is DataSeriesValue dataSeriesValue)
            {
                // The comparison is ordinal and case-sensitive.
                return dataSeriesValue.Name == parameterName;
            }

            // Return false if parameter or value aren't as expected
            return false;
        }

        /// <summary>
        /// Converts a boolean back to a ChartStyle.
        /// </summary>
        /// <param name="value">Should be the boolean state of the RadioButton.</param>
        /// <param name="targetType">The type to convert to.</param>
        /// <param name="parameter">The string identifying the target ChartStyle ("Bars" or "Lines").</param>
        /// <param name="culture">The culture to use in the converter.</param>
        /// <returns>The corresponding ChartStyle if the boolean is true, otherwise Binding.DoNothing.</returns>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The parameter passed to the converter identifies which ChartStyle this binding represents ("Bars" or "Lines")
            if (parameter is string targetStyleName && value is bool isChecked)
            {
                // An unchecked button must not push a value back; otherwise the button being
                // cleared would overwrite the choice just made by the one being checked.
                if (isChecked) // Only handle the conversion when a RadioButton is CHECKED
                {
                    // Any parameter other than "Bars" or "Lines" falls through to DoNothing, so
                    // the source stays unchanged.
                    if (targetStyleName == "Bars")
                    {
                        return ChartStyle.Bars;
                    }
                    else if (targetStyleName == "Lines")
                    {
                        return ChartStyle.Lines;
                    }
                }
            }

            // Return DoNothing if the parameter/value is incorrect or if the RadioButton is unchecked.
            return Binding.DoNothing;
        }

        /// <summary>
        /// Provide this instance as the value for the markup extension.
        /// </summary>
        /// <param name="serviceProvider">Service provider.</param>
        /// <returns>The current instance.</returns>
        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            // The same instance is returned each time, so one XAML usage shares one converter.
            return this;
        }
    }
}
