/*
 * Converts between an order book level and its JSON array form for Newtonsoft.Json.
 */
using System;
using System.Globalization;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Quasania.Core.DataProviders.Kucoin.Models.WebSokcets;

namespace Quasania.Core.DataProviders.Kucoin.Converter
{
    /// <summary>
    /// Reads a book level sent as an array: price, size and, in incremental messages, the
    /// sequence; the values may be numbers or texts.
    /// </summary>
    public class KucoinBookOrderInfoConverter : JsonConverter<KucoinBookOrderInfo>
    {
        public override KucoinBookOrderInfo ReadJson(JsonReader reader, Type objectType, KucoinBookOrderInfo existingValue, bool hasExistingValue, JsonSerializer serializer)
        {
            if (reader.TokenType == JsonToken.Null)
            {
                return null;
            }

            // Loading the array consumes all its tokens. ["5000.1","0.5","1234"] gives price
            // 5000.1, size 0.5 and sequence 1234. A two-item array leaves the sequence at 0, and
            // an array with fewer than two items throws.
            JArray level = JArray.Load(reader);
            return new KucoinBookOrderInfo
            {
                Price = double.Parse(level[0].ToString(), CultureInfo.InvariantCulture),
                Size = double.Parse(level[1].ToString(), CultureInfo.InvariantCulture),
                Sequence = level.Count > 2 ? long.Parse(level[2].ToString(), CultureInfo.InvariantCulture) : 0
            };
        }

        /// <summary>
        /// Writes all three values as texts, so a level read without a sequence is written back as
        /// [price, size, "0"].
        /// </summary>
        public override void WriteJson(JsonWriter writer, KucoinBookOrderInfo value, JsonSerializer serializer)
        {
            writer.WriteStartArray();
            writer.WriteValue(value.Price.ToString(CultureInfo.InvariantCulture));
            writer.WriteValue(value.Size.ToString(CultureInfo.InvariantCulture));
            writer.WriteValue(value.Sequence.ToString(CultureInfo.InvariantCulture));
            writer.WriteEndArray();
        }
    }
}
