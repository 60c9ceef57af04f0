using System;
using System.Globalization;
using Newtonsoft.Json;

namespace Quasania.Core.DataProviders.Common.Converters
{
    /// <summary>
    /// Reads a whole number that arrives as a string or as a number into a nullable int; null or
    /// empty text gives null. Written back as a string.
    /// </summary>
    public class StringToNullableIntConverter : JsonConverter<int?>
    {
        public override int? ReadJson(JsonReader reader, Type objectType, int? existingValue, bool hasExistingValue, JsonSerializer serializer)
        {
            var text = reader.Value?.ToString();
            return string.IsNullOrEmpty(text) ? null : int.Parse(text, NumberStyles.Integer, CultureInfo.InvariantCulture);
        }

        public override void WriteJson(JsonWriter writer, int? value, JsonSerializer serializer)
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
