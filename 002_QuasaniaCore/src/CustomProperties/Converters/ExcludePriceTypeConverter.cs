/*
 * Offers a property grid the PriceType choices for one property: the enum's standard values, minus
 * those listed on that property's ExcludePriceTypeAttribute.
 */
using System.ComponentModel;
using System.Linq;
using Quasania.Core.Attributes;
using Quasania.Core.Enums;

namespace Quasania.Core.CustomProperties.Converters
{
    /// <summary>
    /// Lists the PriceType values for a property grid, leaving out those named by the property's
    /// ExcludePriceTypeAttribute.
    /// </summary>
    public class ExcludePriceTypeConverter : EnumConverter
    {
        public ExcludePriceTypeConverter() : base(typeof(PriceType))
        {
        }

        public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
        {
            var values = base.GetStandardValues(context).Cast<PriceType>();
            // With no context, descriptor or attribute, or a null exclusion list, every PriceType
            // value is offered unfiltered.
            var exclude = context?.PropertyDescriptor?.Attributes.OfType<ExcludePriceTypeAttribute>().FirstOrDefault();
            if (exclude?.Exclude != null)
            {
                values = values.Where(value => !exclude.Exclude.Contains(value));
            }
            // ToList runs the deferred filter once and gives the collection a concrete list.
            return new StandardValuesCollection(values.ToList());
        }
    }
}
