/*
 * Converts one futures book change between its comma-separated text and an object for
 * Newtonsoft.Json.
 */
using System;
using System.Globalization;
using Newtonsoft.Json;
using Quasania.Core.DataProviders.Kucoin.Models.WebSokcets;

namespace Quasania.Core.DataProviders.Kucoin.Converter
{
    /// <summary>
    /// Reads the change of a futures book message, a text "price,side,size" such as
    /// "5000.0,sell,83".
    /// </summary>
    public class KucoinIncrementBookOrderInfoConverter : JsonConverter<KucoinIncrementFutureBookOrderInfo>
    {
        public override KucoinIncrementFutureBookOrderInfo ReadJson(JsonReader reader, Type objectType, KucoinIncrementFutureBookOrderInfo existingValue, bool hasExistingValue, JsonSerializer serializer)
        {
            if (reader.TokenType == JsonToken.Null)
            {
                return null;
            }

            // For "5000.0,sell,83" the parts give price 5000, type "sell" and size 83. Text with
            // fewer than three parts throws, and any parts after the third are ignored.
            string[] parts = reader.Value.ToString().Split(',');
            return new KucoinIncrementFutureBookOrderInfo
            {
                Price = double.Parse(parts[0], CultureInfo.InvariantCulture),
                Type = parts[1],
                Size = double.Parse(parts[2], CultureInfo.InvariantCulture)
            };
        }

        /// <summary>
        /// Writes the same comma form back. Numbers use their shortest invariant text, so a price
        /// read from "5000.0" is written as "5000".
        /// </summary>
        public override void WriteJson(JsonWriter writer, KucoinIncrementFutureBookOrderInfo value, JsonSerializer serializer)
        {
            writer.WriteValue(string.Join(",", value.Price.ToString(CultureInfo.InvariantCulture), value.Type, value.Size.ToString(CultureInfo.InvariantCulture)));
        }
    }
}
