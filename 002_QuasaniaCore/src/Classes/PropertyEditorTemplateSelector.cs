/*
 * Picks an editor template for each row of the Xceed property grid from the property's type.
 * Exactly bool gets BoolEditorTemplate, and any enum type gets EnumEditorTemplate. Everything
 * else, including items that are not a PropertyItem, gets DefaultEditorTemplate.
 */
using System.Windows;
using System.Windows.Controls;
using Xceed.Wpf.Toolkit.PropertyGrid;
using Xceed.Wpf.Toolkit.PropertyGrid.Attributes;

namespace Quasania.Core.Classes
{
    public class PropertyEditorTemplateSelector : DataTemplateSelector
    {
        private DataTemplate _defaultEditorTemplate;

        private DataTemplate _boolEditorTemplate;

        private DataTemplate _enumEditorTemplate;

        /// <summary>
        /// Each template is null until it is set, and SelectTemplate then returns null for that
        /// case.
        /// </summary>
        public DataTemplate DefaultEditorTemplate
        {
            get
            {
                return _defaultEditorTemplate;
            }
            set
            {
                _defaultEditorTemplate = value;
            }
        }

        public DataTemplate BoolEditorTemplate
        {
            get
            {
                return _boolEditorTemplate;
            }
            set
            {
                _boolEditorTemplate = value;
            }
        }

        public DataTemplate EnumEditorTemplate
        {
            get
            {
                return _enumEditorTemplate;
            }
            set
            {
                _enumEditorTemplate = value;
            }
        }

        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            PropertyItem val = item as PropertyItem;
            if (val != null)
            {
                // This is an exact type match: bool? is not typeof(bool), so nullable booleans
                // fall through.
                if (val.PropertyType == typeof(bool))
                {
                    return BoolEditorTemplate;
                }
                // Nullable<T> is not itself an enum, so nullable enums also get
                // DefaultEditorTemplate.
                if (val.PropertyType.IsEnum)
                {
                    return EnumEditorTemplate;
                }
            }
            return DefaultEditorTemplate;
        }
    }
}
