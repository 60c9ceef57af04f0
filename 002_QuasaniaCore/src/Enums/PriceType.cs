/*
 * Price field to use, with Unset as 0; ExcludePriceTypeConverter is attached as its TypeConverter.
 */
using System.ComponentModel;
using Quasania.Core.CustomProperties.Converters;

namespace Quasania.Core.Enums
{
    [TypeConverter(typeof(ExcludePriceTypeConverter))]
    public enum PriceType
    {
        Unset,
        Open,
        High,
        Low,
        Close
    }
}
