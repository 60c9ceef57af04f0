using System;
using System.Globalization;
using Newtonsoft.Json;

namespace Quasania.Core.DataProviders.Common.Converters
{
    /// <summary>
    /// Reads a whole number that arrives as a string or as a number into a long; null or empty
    /// text gives 0. Written back as a string.
    /// </summary>
    public class StringToLongConverter : JsonConverter<long>
    {
        public override long ReadJson(JsonReader reader, Type objectType, long existingValue, bool hasExistingValue, JsonSerializer serializer)
        {
            var text = reader.Value?.ToString();
            return string.IsNullOrEmpty(text) ? 0 : long.Parse(text, NumberStyles.Integer, CultureInfo.InvariantCulture);
        }

        public override void WriteJson(JsonWriter writer, long value, JsonSerializer serializer)
        {
            writer.WriteValue(value.ToString(CultureInfo.InvariantCulture));
        }
    }
}
