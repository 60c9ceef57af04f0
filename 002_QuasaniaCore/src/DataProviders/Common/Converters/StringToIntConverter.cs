using Newtonsoft.Json;
using System;
using System.Globalization;

namespace Quasania.Core.DataProviders.Common.Converters
{
    /// <summary>
    /// Reads an int sent as text or as a number (a decimal text is cut to its whole part, an empty
    /// one is 0) and writes it as text.
    /// </summary>
    public class StringToIntConverter : JsonConverter<int>
    {
        public override int ReadJson(JsonReader reader, Type objectType, int existingValue, bool hasExistingValue, JsonSerializer serializer)
        {
            string text = reader.Value?.ToString()?.Trim();
            return string.IsNullOrEmpty(text) ? 0 : (int)decimal.Parse(text, NumberStyles.Float, CultureInfo.InvariantCulture);
        }

        public override void WriteJson(JsonWriter writer, int value, JsonSerializer serializer)
        {
            writer.WriteValue(value.ToString(CultureInfo.InvariantCulture));
        }
    }
}
