/*
 * Type converter for property grids. For a property declared as object, it forwards CanConvertFrom
 * and ConvertFrom to the converter of the value the property currently holds. Otherwise it behaves
 * as ExpandableObjectConverter. The choice is made on the first call with a non-null context and
 * kept in _typeConverter.
 */
using System;
using System.ComponentModel;
using System.Globalization;

namespace Quasania.Core.Converters
{
    /// <summary>
    /// Expandable object converter that delegates to the converter of the property's runtime value.
    /// </summary>
    public class MySmartExpandableObjectConverter : ExpandableObjectConverter
    {
        #region Fields

        /// <summary>
        /// Holds either this instance, meaning the base behaviour is used, or the converter of the
        /// property's value. It is never reset, so later calls for another instance or property
        /// reuse the first choice.
        /// </summary>
        private TypeConverter _typeConverter;

        #endregion Fields

        #region Methods

        private void GetTypeConverter(ITypeDescriptorContext context)
        {
            if (_typeConverter == null)
            {
                // The property is looked up by name among the properties that the instance's own
                // converter exposes, and that lookup's PropertyType decides the branch.
                var propertyDescriptor = TypeDescriptor.GetConverter(context.Instance)
                                                       .GetProperties(context.Instance)[context.PropertyDescriptor.Name];

                if (propertyDescriptor.PropertyType == typeof(object))
                {
                    var value = propertyDescriptor.GetValue(context.Instance);
                    // A null value at the first call fixes the choice to this instance, even if a
                    // value is assigned later.
                    _typeConverter = value != null ? TypeDescriptor.GetConverter(value) : this;
                }
                else
                    _typeConverter = this;
            }
        }

        #endregion Methods

        #region TypeConverter Members

        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            // Without a context the instance and property cannot be found, so conversion is
            // refused and GetTypeConverter is never reached.
            if (context == null)
                return false;

            GetTypeConverter(context);
            return _typeConverter == this
                ? base.CanConvertFrom(context, sourceType)
                : _typeConverter.CanConvertFrom(context, sourceType);
        }

        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            if (context == null)
                return null;

            GetTypeConverter(context);
            return _typeConverter == this
                ? base.ConvertFrom(context, culture, value)
                : _typeConverter.ConvertFrom(context, culture, value);
        }

        #endregion TypeConverter Members
    }
}
