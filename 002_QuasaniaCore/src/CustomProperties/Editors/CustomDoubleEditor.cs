/*
 * Provides a property-grid editor for double values as a plain text box that shows and parses
 * numbers in the invariant culture, so a dot is always the decimal separator whatever the user's
 * locale.
 */
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using Xceed.Wpf.Toolkit.PropertyGrid;
using Xceed.Wpf.Toolkit.PropertyGrid.Editors;

namespace Quasania.Core.CustomProperties.Editors
{
    public class CustomDoubleEditor : ITypeEditor
    {

        public FrameworkElement ResolveEditor(PropertyItem propertyItem)
        {
            TextBox textBox = new TextBox();
            // A value that is not a double, including null, leaves the box empty at start.
            if (propertyItem.Value is double)
            {
                textBox.Text = ((double)propertyItem.Value).ToString(CultureInfo.InvariantCulture);
            }
            textBox.TextChanged += (sender, e) =>
            {

                // Text that fails to parse, such as "1,5" or a lone "-", leaves the property as it
                // was.
                if (double.TryParse(textBox.Text, NumberStyles.Float, CultureInfo.InvariantCulture, out var value)) // Обработка значения как double с учетом разделителя
            {
                    propertyItem.Value = (double)value;
                }
            };

            return textBox;
        }
    }
}
