using Newtonsoft.Json;
using System;
using System.Globalization;

namespace Quasania.Core.DataProviders.Common.Converters
{
    /// <summary>
    /// Reads a long sent as text or as a number (a decimal text is cut to its whole part, an empty
    /// one is 0) and writes it as text.
    /// </summary>
    public class StringToLongConverter : JsonConverter<long>
    {
        public override long ReadJson(JsonReader reader, Type objectType, long existingValue, bool hasExistingValue, JsonSerializer serializer)
        {
            string text = reader.Value?.ToString()?.Trim();
            return string.IsNullOrEmpty(text) ? 0 : (long)decimal.Parse(text, NumberStyles.Float, CultureInfo.InvariantCulture);
        }

        public override void WriteJson(JsonWriter writer, long value, JsonSerializer serializer)
        {
            writer.WriteValue(value.ToString(CultureInfo.InvariantCulture));
        }
    }
}
