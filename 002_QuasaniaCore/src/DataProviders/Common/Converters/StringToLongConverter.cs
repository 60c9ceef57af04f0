using System;
using System.Globalization;
using Newtonsoft.Json;

namespace Quasania.Core.DataProviders.Common.Converters
{
    /// <summary>
    /// Reads integers that arrive as strings (ids, times) or as numbers into longs, and writes them
    /// back as strings. Null or empty input gives 0.
    /// </summary>
    public class StringToLongConverter : JsonConverter<long>
    {
        public override long ReadJson(JsonReader reader, Type objectType, long existingValue, bool hasExistingValue, JsonSerializer serializer)
        {
            var text = reader.Value?.ToString()?.Trim();
            if (string.IsNullOrEmpty(text))
            {
                return 0;
            }
            return long.Parse(text, NumberStyles.Integer, CultureInfo.InvariantCulture);
        }

        public override void WriteJson(JsonWriter writer, long value, JsonSerializer serializer)
        {
            writer.WriteValue(value.ToString(CultureInfo.InvariantCulture));
        }
    }
}
