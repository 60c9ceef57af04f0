/*
 * Reads one candle of the ohlc endpoint. EpochSecondsConverter turns the timestamp into a
 * DateTime, and StringToNullableDoubleConverter turns the price and volume strings into nullable
 * doubles. The other IHistoricalCandle members carry no attribute, so Newtonsoft fills them only
 * when the JSON has a property of the same name. Otherwise they keep their defaults: null, or 0
 * for Sequence.
 */
using System;
using Newtonsoft.Json;
using Quasania.Core.DataProviders.Common.Converters;
using Quasania.Core.Interfaces;

namespace Quasania.Core.DataProviders.BitStamp.Models.Response
{
    /// <summary>
    /// One candle of the ohlc endpoint (values as strings, timestamp in Unix seconds); it is the
    /// historical bar the client hands on.
    /// </summary>
    public class BitStampCandleStickResponseItem : IHistoricalCandle
    {
        /// <summary>
        /// The JSON name "timestamp" is read into Time; the converter, not Newtonsoft's date
        /// handling, gives its meaning.
        /// </summary>
        [JsonProperty("timestamp"), JsonConverter(typeof(EpochSecondsConverter))]
        public DateTime Time { get; set; }

        [JsonProperty("open"), JsonConverter(typeof(StringToNullableDoubleConverter))]
        public double? Open { get; set; }

        [JsonProperty("high"), JsonConverter(typeof(StringToNullableDoubleConverter))]
        public double? High { get; set; }

        [JsonProperty("low"), JsonConverter(typeof(StringToNullableDoubleConverter))]
        public double? Low { get; set; }

        [JsonProperty("close"), JsonConverter(typeof(StringToNullableDoubleConverter))]
        public double? Close { get; set; }

        [JsonProperty("volume"), JsonConverter(typeof(StringToNullableDoubleConverter))]
        public double? Volume { get; set; }

        /// <summary>
        /// No JsonProperty, and the candle JSON is read by name, so Symbol stays null unless the
        /// caller sets it.
        /// </summary>
        public string Symbol { get; set; }

        public long Sequence { get; set; }

        public int? Count { get; set; }

        public double? VWAP { get; set; }

        public int? BidVolume { get; set; }

        public int? AskVolume { get; set; }

        public double? ImpVolatility { get; set; }

        public double? OpenInterest { get; set; }
    }
}
