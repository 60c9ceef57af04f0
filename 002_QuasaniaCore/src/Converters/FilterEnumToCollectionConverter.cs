/*
 * Multi-binding converter that turns a StrategyPerformanceSection value into the collection that
 * EnumHelper.GetAllValuesAndDescriptions builds for that enum type. The second bound value is read
 * as an object array of members to leave out.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Windows.Data;
using Quasania.Core.Enums;
using Quasania.Core.Helpers;

namespace Quasania.Core.Converters
{
    [ValueConversion(typeof(Enum), typeof(IEnumerable<ValueDescription>))]
    public class FilterEnumToCollectionConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            if (values[0] is StrategyPerformanceSection enumValue)
            {
                // A second value that is not an object array, or is an empty one, is treated like
                // no exclusions, and null is passed.
                var excludedValues = values[1] as object[];

                if (excludedValues != null && excludedValues.Length > 0)
                    return EnumHelper.GetAllValuesAndDescriptions(enumValue.GetType(), excludedValues);
                
                return EnumHelper.GetAllValuesAndDescriptions(enumValue.GetType(), null);
            }

            // Any first value that is not a StrategyPerformanceSection gives null.
            return null;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            return null;
        }
    }
}
