/*
 * Returns the rendered width of a named grid column inside a list view item. It searches the
 * item's visual tree depth first for a Grid and picks the column definition whose Name equals the
 * string parameter. Any other value or parameter yields 0.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;

namespace Quasania.Core.Converters
{
    public class ColumnWidthConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is ListViewItem item && parameter is string columnName)
            {
                // Only the first Grid met in depth-first order is used, so the search stops there
                // even if the named column belongs to a later or deeper grid.
                var grid = FindChild<Grid>(item);
                var column = grid?.ColumnDefinitions.FirstOrDefault(c => c.Name == columnName);

                // ActualWidth is 0 until WPF has run layout on the item.
                return column?.ActualWidth ?? 0;
            }

            return 0;
        }

        private static T? FindChild<T>(DependencyObject parent) where T : DependencyObject
        {
            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(parent); i++)
            {
                var child = VisualTreeHelper.GetChild(parent, i);

                if (child is T typedChild)
                    return typedChild;

                var result = FindChild<T>(child);
                if (result != null)
                    return result;
            }
            return null;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
