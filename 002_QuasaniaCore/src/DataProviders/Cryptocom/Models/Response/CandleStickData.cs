/*
 * Reads one exchange candle with Newtonsoft.Json: the short keys o, h, l, c and v go through
 * StringToNullableDoubleConverter into nullable doubles, and t through EpochTimeConverter into a
 * DateTime. The ignored members are never read from the message; they only complete the
 * IHistoricalCandle contract and keep their defaults unless the caller sets them.
 */
using System;
using Newtonsoft.Json;
using Quasania.Core.DataProviders.Common.Converters;
using Quasania.Core.Interfaces;

namespace Quasania.Core.DataProviders.Cryptocom.Models.Response
{
    /// <summary>
    /// One candle as the exchange sends it (REST and websocket): prices and volume as strings,
    /// the start time in Unix milliseconds. It is the program's historical bar as it stands.
    /// </summary>
    public class CandleStickData : IHistoricalCandle
    {
        /// <summary>
        /// If the "o" key is missing, Open keeps its default of null.
        /// </summary>
        [JsonProperty("o")]
        [JsonConverter(typeof(StringToNullableDoubleConverter))]
        public double? Open { get; set; }

        [JsonProperty("h")]
        [JsonConverter(typeof(StringToNullableDoubleConverter))]
        public double? High { get; set; }

        [JsonProperty("l")]
        [JsonConverter(typeof(StringToNullableDoubleConverter))]
        public double? Low { get; set; }

        [JsonProperty("c")]
        [JsonConverter(typeof(StringToNullableDoubleConverter))]
        public double? Close { get; set; }

        [JsonProperty("v")]
        [JsonConverter(typeof(StringToNullableDoubleConverter))]
        public double? Volume { get; set; }

        /// <summary>
        /// Time is not nullable, so a missing "t" leaves it at DateTime.MinValue.
        /// </summary>
        [JsonProperty("t")]
        [JsonConverter(typeof(EpochTimeConverter))]
        public DateTime Time { get; set; }

        /// <summary>
        /// The message does not fill Symbol, so the caller has to set it.
        /// </summary>
        [JsonIgnore]
        public string Symbol { get; set; }

        [JsonIgnore]
        public long Sequence { get; set; }

        [JsonIgnore]
        public int? Count { get; set; }

        [JsonIgnore]
        public double? VWAP { get; set; }

        [JsonIgnore]
        public int? BidVolume { get; set; }

        [JsonIgnore]
        public int? AskVolume { get; set; }

        [JsonIgnore]
        public double? ImpVolatility { get; set; }

        [JsonIgnore]
        public double? OpenInterest { get; set; }
    }
}
