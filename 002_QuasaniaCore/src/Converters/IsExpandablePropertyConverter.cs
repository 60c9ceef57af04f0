/*
 * Decides whether a property grid row can be expanded. It returns true when the property carries
 * ExpandableObjectAttribute. Otherwise it returns true for any type that is not primitive, string
 * or enum, apart from three value types that show as a single value.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using Xceed.Wpf.Toolkit.PropertyGrid;
using Xceed.Wpf.Toolkit.PropertyGrid.Attributes;

namespace Quasania.Core.Converters
{
    public class IsExpandablePropertyConverter : IValueConverter
    {
        /// <inheritdoc />
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is PropertyItem propertyItem)
            {
                if (propertyItem.PropertyDescriptor?.Attributes[typeof(ExpandableObjectAttribute)] != null)
                {
                    return true;
                }

                Type propertyType = propertyItem.PropertyType;
                // For example, a property of a class or struct type returns true, while int, bool,
                // string or an enum return false. A null PropertyType falls through to false.
                if (propertyType != null && !propertyType.IsPrimitive && propertyType != typeof(string) && !propertyType.IsEnum)
                {
                    // Decimal, DateTime and TimeSpan are not primitive in .NET, so they need this
                    // explicit check to stay collapsed.
                    if (propertyType == typeof(decimal) || propertyType == typeof(DateTime) || propertyType == typeof(TimeSpan))
                    {
                        return false;
                    }
                    return true;
                }
            }
            return false;
        }

        /// <inheritdoc />
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
