/*
 * Maps one futures candle from Gate's one-letter JSON keys to typed values. Newtonsoft reads t and
 * v straight into their fields. StringToDoubleConverter turns each text price into a double.
 */
using Newtonsoft.Json;
using Quasania.Core.DataProviders.Common.Converters;

namespace Quasania.Core.DataProviders.GateIo.Models.Response
{
    /// <summary>A futures candle: its start in Unix seconds, prices as text and the size traded.</summary>
    public class FutureCandlestickResponseItem
    {
        [JsonProperty("t")]
        public long Time { get; set; }

        [JsonProperty("v")]
        public double Volume { get; set; }

        /// <summary>
        /// All four prices use the same converter, so a price sent as the text "27050.5" is read as
        /// 27050.5.
        /// </summary>
        [JsonProperty("o")]
        [JsonConverter(typeof(StringToDoubleConverter))]
        public double Open { get; set; }

        [JsonProperty("h")]
        [JsonConverter(typeof(StringToDoubleConverter))]
        public double High { get; set; }

        [JsonProperty("l")]
        [JsonConverter(typeof(StringToDoubleConverter))]
        public double Low { get; set; }

        [JsonProperty("c")]
        [JsonConverter(typeof(StringToDoubleConverter))]
        public double Close { get; set; }
    }
}
