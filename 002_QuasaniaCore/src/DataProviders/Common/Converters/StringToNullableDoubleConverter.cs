namespace Quasania.Core.DataProviders.Common.Converters
{
    /// <summary>
    /// The name the models use on their double? fields for StringToDoubleConverter: text to a
    /// nullable double, null for a missing or empty value.
    /// </summary>
    public class StringToNullableDoubleConverter : StringToDoubleConverter
    {
    }
}
