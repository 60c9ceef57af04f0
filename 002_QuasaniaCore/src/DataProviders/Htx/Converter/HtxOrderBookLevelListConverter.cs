/*
 * A Json.NET converter that loads a whole depth side as a token before mapping it to levels.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Quasania.Core.DataProviders.Htx.Models.WebSockets;

namespace Quasania.Core.DataProviders.Htx.Converter;

/// <summary>
/// Reads a depth side sent as [[price, size], ...] into levels, in the order sent; writes them
/// back in that form.
/// </summary>
public class HtxOrderBookLevelListConverter : JsonConverter<List<HtxOrderBookLevel>>
{
    public override List<HtxOrderBookLevel> ReadJson(JsonReader reader, Type objectType, List<HtxOrderBookLevel> existingValue, bool hasExistingValue, JsonSerializer serializer)
    {
        var token = JToken.Load(reader);
        // A JSON null side stays null and does not become an empty list.
        if (token.Type == JTokenType.Null)
        {
            return null;
        }
        // Element 0 is the price and element 1 is the size, so [[100.5,2],[100.4,3]] gives two
        // levels in that order, and any extra elements are ignored.
        return token.Select(level => new HtxOrderBookLevel
        {
            Price = level[0].Value<double>(),
            Size = level[1].Value<double>()
        }).ToList();
    }

    public override void WriteJson(JsonWriter writer, List<HtxOrderBookLevel> value, JsonSerializer serializer)
    {
        writer.WriteStartArray();
        foreach (var level in value)
        {
            writer.WriteStartArray();
            // Values are written as JSON numbers, which is the form ReadJson accepts back.
            writer.WriteValue(level.Price);
            writer.WriteValue(level.Size);
            writer.WriteEndArray();
        }
        writer.WriteEndArray();
    }
}
