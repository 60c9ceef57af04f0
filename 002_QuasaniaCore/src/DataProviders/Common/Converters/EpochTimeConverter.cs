/*
 * Converts DateTime values to and from JSON integers counting milliseconds since 1970-01-01 UTC.
 * Writing DateTime.MinValue gives JSON null, and reading null gives null.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System;

namespace Quasania.Core.DataProviders.Common.Converters
{
    public class EpochTimeConverter : DateTimeConverterBase
    {
        private static readonly DateTime Epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

        public override void WriteJson(JsonWriter writer, object? value, JsonSerializer serializer)
        {
            if ((DateTime)value! == DateTime.MinValue)
            {
                writer.WriteNull();
                return;
            }

            // Local values are converted to UTC first. Fractional milliseconds are dropped; for
            // example 1.9 ms after epoch writes 1.
            var dateTime = (DateTime)value;
            if (dateTime.Kind == DateTimeKind.Local)
                dateTime = dateTime.ToUniversalTime();
            // Values of Unspecified kind are not converted, so they are counted as if they were
            // already UTC.
            writer.WriteRawValue(Math.Floor((dateTime - Epoch).TotalMilliseconds).ToString());
        }

        public override object? ReadJson(JsonReader reader, Type objectType, object? existingValue, JsonSerializer serializer)
        {
            if (reader.Value == null)
            {
                return null;
            }

            // Numeric tokens and numeric strings both parse, and the result has Kind Utc. For
            // example, 1500 reads as 1970-01-01 00:00:01.500, while fractional text such as "1.5"
            // fails the parse and throws.
            if (long.TryParse(reader.Value.ToString(), out long milliseconds))
            {
                return Epoch.AddMilliseconds(milliseconds);
            }

            throw new Exception("Invalid epoch time value");
        }
    }
}
