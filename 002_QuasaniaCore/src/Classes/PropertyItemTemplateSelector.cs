/*
 * Chooses between a plain and an expandable row template for the Xceed property grid.
 * IsExpandablePropertyConverter decides which one a property gets.
 */
using System.Windows;
using System.Windows.Controls;
using Quasania.Core.Converters;
using Xceed.Wpf.Toolkit.PropertyGrid;

namespace Quasania.Core.Classes
{
    public class PropertyItemTemplateSelector : DataTemplateSelector
    {
        private DataTemplate _defaultTemplate;

        private DataTemplate _expandableTemplate;

        public DataTemplate DefaultTemplate
        {
            get
            {
                return _defaultTemplate;
            }
            set
            {
                _defaultTemplate = value;
            }
        }

        public DataTemplate ExpandableTemplate
        {
            get
            {
                return _expandableTemplate;
            }
            set
            {
                _expandableTemplate = value;
            }
        }

        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            PropertyItem val = item as PropertyItem;
            // A new converter is created on each call and given only the item. Its result is
            // unboxed to bool, so it must return a bool for every PropertyItem. Items that are not
            // a PropertyItem skip the converter and get DefaultTemplate.
            if (val != null && (bool)new IsExpandablePropertyConverter().Convert(val, null, null, null))
            {
                return ExpandableTemplate;
            }
            return DefaultTemplate;
        }
    }
}
