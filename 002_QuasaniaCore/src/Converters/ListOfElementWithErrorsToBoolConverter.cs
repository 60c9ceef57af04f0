/*
 * Multi-binding converter that returns true unless every item in the first bound value, read as
 * IDataErrorInfo, reports a non-empty Error.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Windows.Data;

namespace Quasania.Core.Converters
{
    public class ListOfElementWithErrorsToBoolConverter : IMultiValueConverter
    {
        /// <summary>
        /// Fewer than three values, or a first value that is not IEnumerable&lt;IDataErrorInfo&gt;,
        /// also gives true. The second and third values are only counted, never read. An empty list
        /// gives false, because All is true when there are no items.
        /// </summary>
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // Check if we have enough values
            if (values == null || values.Length < 3)
                return true;

            // Try to convert the enumerable
            var enumerable = values[0] as IEnumerable<IDataErrorInfo>;
            if (enumerable == null)
                return true;

            // True unless every item has an error
            return !enumerable.All(a => !string.IsNullOrEmpty(a.Error));
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
