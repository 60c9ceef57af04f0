/*
 * Converts DateTime values to and from Unix millisecond timestamps in JSON for Newtonsoft.Json.
 * WriteJson emits milliseconds as a string and writes DateTime.MinValue as null. ReadJson accepts
 * null, integer or numeric-string tokens and returns a UTC DateTime.
 */
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Quasania.Core.DataProviders.Okx.Converter
{
    public class UnixTimeMilisecondsConverter : DateTimeConverterBase
    {
        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            if ((DateTime)value == DateTime.MinValue)
            {
                writer.WriteNull();
                return;
            }
            // Milliseconds are kept and smaller ticks are dropped. The result is written as a
            // string, which ReadJson also accepts.
            var time = ((DateTimeOffset)((DateTime)value).ToUniversalTime()).ToUnixTimeMilliseconds();
            writer.WriteValue(time.ToString());
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            if (reader.TokenType == JsonToken.Null)
            {
                if (objectType == typeof(DateTime?))
                {
                    return null;
                }
                // A null token read into a non-nullable DateTime becomes MinValue, which WriteJson
                // writes back as null.
                return DateTime.MinValue;
            }
            var time = 0L;
            if (reader.TokenType == JsonToken.Integer)
            {
                time = Convert.ToInt64(reader.Value);
            }
            else if (reader.TokenType == JsonToken.String)
            {
                // Non-integer strings such as "1.5" or "abc" fail to parse and throw.
                var status = long.TryParse((string)reader.Value, out time);
                if (!status)
                {
                    throw new JsonSerializationException($"UnixTimeConverter can't convert value {(string)reader.Value} to time");
                }
            }
            else
            {
                throw new JsonSerializationException($"UnixTimeConverter can't convert token type {reader.TokenType} to time");
            }
            // Every number is read as milliseconds with no size check, so 1700000000 gives a time
            // about twenty days after the epoch.
            return DateTimeOffset.FromUnixTimeMilliseconds(time).UtcDateTime;
        }

    }
}
