/*
 * Reads a JSON array of order-book levels, each one itself an array of strings, into a list of
 * OkxOrderBookLevel objects; writing is not supported. Values are parsed with invariant culture,
 * so the level ["42000.5","1.2","0","3"] becomes price 42000.5, size 1.2, liquidity 0 and order
 * count 3.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Globalization;
using Quasania.Core.DataProviders.Okx.Models.WebSockets;

namespace Quasania.Core.DataProviders.Okx.Converter
{
    public class OkxOrderBookLevelListConverter : JsonConverter<List<OkxOrderBookLevel>>
    {
        public override List<OkxOrderBookLevel>? ReadJson(JsonReader reader, Type objectType, List<OkxOrderBookLevel>? existingValue, bool hasExistingValue, JsonSerializer serializer)
        {
            var array = JArray.Load(reader);
            var result = new List<OkxOrderBookLevel>();

            // Entries that are not arrays, or that hold fewer than four elements, are skipped
            // silently, so the result can be shorter than the input.
            foreach (var item in array)
            {
                // Check if the item is a JArray and has at least four elements
                if (item is JArray arrayItem && arrayItem.Count >= 4)
                {
                    // A string that is not a number makes double.Parse or int.Parse throw, which
                    // aborts the whole list.
                    result.Add(new OkxOrderBookLevel
                    {
                        Price = double.Parse((string) arrayItem[0]!, CultureInfo.InvariantCulture), // NOSONAR
                        Size = double.Parse((string) arrayItem[1]!, CultureInfo.InvariantCulture), // NOSONAR
                        Liquidity = arrayItem.Count > 2 ? int.Parse((string)arrayItem[2]!, CultureInfo.InvariantCulture) : 0, // NOSONAR
                        OrderCount = arrayItem.Count > 3 ? int.Parse((string)arrayItem[3]!, CultureInfo.InvariantCulture) : 0 // NOSONAR
                    });
                }
            }

            return result;
        }

        public override void WriteJson(JsonWriter writer, List<OkxOrderBookLevel>? value, JsonSerializer serializer)
        {
            throw new NotSupportedException();
        }
    }
}
