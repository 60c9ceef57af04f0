/*
 * Converts DateTime values to and from Unix timestamps in JSON for Newtonsoft.Json. Writing emits
 * whole seconds as a string and writes DateTime.MinValue as null. Reading accepts null, integer or
 * numeric-string tokens, returns a UTC DateTime, and treats large values as milliseconds.
 */
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Quasania.Core.DataProviders.Common.Converters
{
    public class UnixTimeConverter : DateTimeConverterBase
    {
        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            if ((DateTime)value == DateTime.MinValue)
            {
                writer.WriteNull();
                return;
            }
            // The value is converted to UTC before the cast, and the seconds are written as a JSON
            // string, which ReadJson also accepts.
            var time = ((DateTimeOffset)((DateTime)value).ToUniversalTime()).ToUnixTimeSeconds();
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
                // A null token read into a non-nullable DateTime becomes MinValue, the same value
                // WriteJson writes as null.
                return DateTime.MinValue;
            }
            var time = 0L;
            if (reader.TokenType == JsonToken.Integer)
            {
                time = Convert.ToInt64(reader.Value);
            }
            else if (reader.TokenType == JsonToken.String)
            {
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
            // Values above 100000000000 are read as milliseconds. For example, 1700000000000 takes
            // the milliseconds branch and 1700000000 takes the seconds branch, while exactly
            // 100000000000 still counts as seconds.
            if (time > 100000000000)
                return DateTimeOffset.FromUnixTimeMilliseconds(time).UtcDateTime;
            else
                return DateTimeOffset.FromUnixTimeSeconds(time).UtcDateTime;
        }

    }
}
