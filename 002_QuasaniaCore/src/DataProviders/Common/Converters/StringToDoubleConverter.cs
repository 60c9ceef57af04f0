using Newtonsoft.Json;
using System;
using System.Globalization;

namespace Quasania.Core.DataProviders.Common.Converters
{
    /// <summary>
    /// Reads numeric values that arrive as strings into nullable doubles. Null, empty or
    /// unparseable input yields null rather than throwing.
    /// </summary>
    public class StringToDoubleConverter : JsonConverter<double?>
    {
        public override double? ReadJson(JsonReader reader, Type objectType, double? existingValue, bool hasExistingValue, JsonSerializer serializer)
        {
            // Check for JSON null token or a missing value, return null
            if (reader.TokenType == JsonToken.Null || reader.Value == null)
            {
                return null;
            }


            // Trimming makes a whitespace-only value count as empty.
            string? valueAsString = Convert.ToString(reader.Value, CultureInfo.InvariantCulture)?.Trim();

            // Empty strings yield null
            if (string.IsNullOrEmpty(valueAsString))
            {
                return null; // Return null for empty strings
            }

            // Try parsing using standard conversion first (assuming '.' DecimalSeparator input)
            if (double.TryParse(valueAsString, NumberStyles.Any & ~NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out double result))
            {
                return result; // Return parsed double
            }

            // If standard parsing failed, try parsing using  culture ',' separator
            if (double.TryParse(valueAsString, NumberStyles.Any, new CultureInfo("fr-FR"), out result))
            {
                return result;
            }

            // If parsing with culture failed, try replacing common variations (e.g. ".") with ","
            valueAsString = valueAsString.Replace('.', ',');
            if (double.TryParse(valueAsString, NumberStyles.Any & ~NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out result))
            {
                return result;
            }

            // Unparseable strings yield null
            return null;
        }

        public override void WriteJson(JsonWriter writer, double? value, JsonSerializer serializer)
        {
            if (value.HasValue)
            {
                // Written back as a string in invariant culture so it round-trips with the read
                // path; for example 0.5 becomes "0.5".
                writer.WriteValue(value.Value.ToString(CultureInfo.InvariantCulture));
            }
            else
            {
                writer.WriteNull();
            }
        }
    }
}
