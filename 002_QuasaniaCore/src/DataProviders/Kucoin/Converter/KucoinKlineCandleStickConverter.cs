/*
 * Parses KuCoin candle arrays into spot or futures candle objects for Newtonsoft.Json. The target
 * type the serializer asks for decides both the column order and the time unit.
 */
using System;
using System.Globalization;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Quasania.Core.DataProviders.Kucoin.Models.Response;

namespace Quasania.Core.DataProviders.Kucoin.Converter
{
    /// <summary>
    /// Reads a candle sent as an array. Spot candles are [time in seconds, open, close, high, low,
    /// volume, turnover]; futures candles are [time in milliseconds, open, high, low, close,
    /// volume].
    /// </summary>
    public class KucoinKlineCandleStickConverter : JsonConverter
    {
        public override bool CanConvert(Type objectType)
        {
            return objectType == typeof(SpotKlineCandleStick) || objectType == typeof(FutureKlineCandleStick);
        }

        /// <summary>
        /// With CanWrite false, the serializer never calls WriteJson for these types and writes
        /// them its default way instead.
        /// </summary>
        public override bool CanWrite => false;

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            if (reader.TokenType == JsonToken.Null)
            {
                return null;
            }

            JArray candle = JArray.Load(reader);
            // The first item must be a whole number, sent as text or as a number; a fractional
            // time throws.
            long time = long.Parse(candle[0].ToString(), CultureInfo.InvariantCulture);
            // Spot columns put close before high and low. [1700000000, 10, 11, 12, 9, 5] gives
            // open 10, close 11, high 12, low 9 and volume 5. A seventh item, turnover, is not
            // read.
            if (objectType == typeof(SpotKlineCandleStick))
            {
                return new SpotKlineCandleStick
                {
                    StartTime = DateTimeOffset.FromUnixTimeSeconds(time).UtcDateTime,
                    OpeningPrice = Value(candle[1]),
                    ClosingPrice = Value(candle[2]),
                    HighestPrice = Value(candle[3]),
                    LowestPrice = Value(candle[4]),
                    TransactionVolume = Value(candle[5])
                };
            }

            // Any requested type other than the spot candle falls through to the futures layout,
            // whose time is in milliseconds.
            return new FutureKlineCandleStick
            {
                StartTime = DateTimeOffset.FromUnixTimeMilliseconds(time).UtcDateTime,
                OpeningPrice = Value(candle[1]),
                HighestPrice = Value(candle[2]),
                LowestPrice = Value(candle[3]),
                ClosingPrice = Value(candle[4]),
                TransactionVolume = Value(candle[5])
            };
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            throw new NotSupportedException();
        }

        private static decimal Value(JToken token)
        {
            // The Float style accepts decimal points and exponents such as "1E-05", but not
            // thousands separators.
            return decimal.Parse(token.ToString(), NumberStyles.Float, CultureInfo.InvariantCulture);
        }
    }
}
