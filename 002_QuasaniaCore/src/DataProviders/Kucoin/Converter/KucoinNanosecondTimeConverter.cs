using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Quasania.Core.DataProviders.Kucoin.Converter
{
    /// <summary>
    /// Reads the exchange's trade times, Unix times in nanoseconds sent as numbers or texts;
    /// values of milliseconds are read as well. Null stays null.
    /// </summary>
    public class KucoinNanosecondTimeConverter : DateTimeConverterBase
    {
        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            if (reader.TokenType == JsonToken.Null)
            {
                return null;
            }

            long time = long.Parse(reader.Value.ToString());
            // 100000000000000 ns is about a day after the epoch; smaller values are milliseconds.
            long milliseconds = time > 100000000000000 ? time / 1000000 : time;
            return DateTimeOffset.FromUnixTimeMilliseconds(milliseconds).UtcDateTime;
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            writer.WriteValue((((DateTimeOffset)((DateTime)value).ToUniversalTime()).ToUnixTimeMilliseconds() * 1000000).ToString());
        }
    }
}
