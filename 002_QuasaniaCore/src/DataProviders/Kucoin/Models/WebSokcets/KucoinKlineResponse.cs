/*
 * Describes a candlestick push message. KucoinKlineResponse is the envelope: it carries the topic,
 * the type and the ts time, plus a list of KucoinKlineData candles under "data". The start, end
 * and ts fields go through EpochTimeConverter into DateTime values, while each candle's own
 * timestamp stays a plain double.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using System.Runtime.Serialization;
using Quasania.Core.DataProviders.Kucoin.Converter;
using Quasania.Core.DataProviders.Common.Converters;

namespace Quasania.Core.DataProviders.Kucoin.Models.WebSokcets
{
    [DataContract]
    public class KucoinKlineData
    {
        [JsonProperty(PropertyName = "start")]
        [JsonConverter(typeof(EpochTimeConverter))]
        public DateTime StartTime { get; set; }

        [JsonProperty(PropertyName = "end")]
        [JsonConverter(typeof(EpochTimeConverter))]
        public DateTime EndTime { get; set; }

        [JsonProperty(PropertyName = "interval")]
        public string Interval { get; set; }

        [JsonProperty(PropertyName ="open")]
        public double Open { get; set; }

        [JsonProperty(PropertyName = "high")]
        public double High { get; set; }

        [JsonProperty(PropertyName = "low")]
        public double Low { get; set; }

        [JsonProperty(PropertyName = "close")]
        public double Close { get; set; }

        [JsonProperty(PropertyName = "volume")]
        public double Volume { get; set; }

        /// <summary>
        /// Unlike start and end, this field has no converter, so it keeps whatever epoch number the
        /// message sends.
        /// </summary>
        [JsonProperty(PropertyName = "timestamp")]
        public double Timestamp { get; set; }
    }

    [DataContract]
    public class KucoinKlineResponse : IWebSocketResponse
    {
        [JsonProperty(PropertyName = "topic")]
        public string Topic { get; set; }

        /// <summary>
        /// "data" must hold a JSON array to fill this list, and if the key is missing, Klines stays
        /// null.
        /// </summary>
        [JsonProperty(PropertyName = "data")]
        public List<KucoinKlineData> Klines { get; set; }

        [JsonProperty(PropertyName = "ts")]
        [JsonConverter(typeof(EpochTimeConverter))]
        public new DateTime Ts { get; set; }

        [JsonProperty(PropertyName = "type")]
        public string Type { get; set; }
    }
}
