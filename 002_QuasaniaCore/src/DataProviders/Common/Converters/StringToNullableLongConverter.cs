/*
 * Converts JSON values to and from long? for Newtonsoft.Json: reading parses through decimal, and
 * writing emits a string or a JSON null.
 */
using Newtonsoft.Json;
using System;
using System.Globalization;

namespace Quasania.Core.DataProviders.Common.Converters
{
    /// <summary>
    /// Reads a long? sent as text or as a number; null or empty text is null.
    /// </summary>
    public class StringToNullableLongConverter : JsonConverter<long?>
    {
        public override long? ReadJson(JsonReader reader, Type objectType, long? existingValue, bool hasExistingValue, JsonSerializer serializer)
        {
            string text = reader.Value?.ToString()?.Trim();
            // NumberStyles.Float accepts fractions and exponents, and the cast truncates toward
            // zero: "12.9" gives 12 and "1e3" gives 1000. Non-numeric text throws FormatException,
            // and a value beyond long's range throws OverflowException.
            return string.IsNullOrEmpty(text) ? null : (long)decimal.Parse(text, NumberStyles.Float, CultureInfo.InvariantCulture);
        }

        public override void WriteJson(JsonWriter writer, long? value, JsonSerializer serializer)
        {
            if (value.HasValue)
            {
                writer.WriteValue(value.Value.ToString(CultureInfo.InvariantCulture));
            }
            else
            {
                writer.WriteNull();
            }
        }
    }
}
