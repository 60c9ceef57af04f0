/*
 * Reads JSON values into float by turning the raw token into invariant-culture text and parsing
 * it, and writes values back as JSON numbers. A quoted string such as "0.5" and a bare number
 * token are read the same way. Null, empty or unparsable input throws ArgumentException instead of
 * giving a default.
 */
using System;
using System.Globalization;
using Newtonsoft.Json;

namespace Quasania.Core.DataProviders.GateIo.Converters
{
    public class StringToFloatConverter : JsonConverter
    {
        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            writer.WriteValue(Convert.ToSingle(value));
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue,
            JsonSerializer serializer)
        {
            if (reader.Value == null)
            {
                throw new ArgumentException("Value cannot be null");
            }

            var str = Convert.ToString(reader.Value, CultureInfo.InvariantCulture);
            if (!string.IsNullOrEmpty(str))
            {
                // NumberStyles.Float allows a sign, a decimal point and an exponent such as
                // "1.5e3", but no thousands separators, so "1,000" fails.
                if (float.TryParse(str, NumberStyles.Float, CultureInfo.InvariantCulture, out float result))
                {
                    return result;
                }

                throw new ArgumentException("Cannot convert value '" + str + "' to Single");
            }

            throw new ArgumentException("Value cannot be empty");
        }

        public override bool CanConvert(Type objectType)
        {
            // Only float itself matches; float? is not claimed by this check.
            if (objectType == typeof(float))
            {
                return true;
            }

            return false;
        }
    }
}
