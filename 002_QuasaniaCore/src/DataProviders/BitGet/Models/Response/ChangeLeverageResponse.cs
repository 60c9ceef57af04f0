/*
 * Leverage settings returned after a change. The three leverage values pass through
 * StringToIntConverter into ints. MarginMode is read by Newtonsoft's StringEnumConverter into
 * BitGetMarginMode.
 */
using Quasania.Core.DataProviders.BitGet.Enums;
using Quasania.Core.DataProviders.Common.Converters;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Quasania.Core.DataProviders.BitGet.Models.Response
{
    public class ChangeLeverageResponse
    {
        [JsonProperty("symbol")]
        public string Symbol { get; set; }

        [JsonProperty("marginCoin")]
        public string MarginCoin { get; set; }

        [JsonProperty("longLeverage")]
        [JsonConverter(typeof(StringToIntConverter))]
        public int LongLeverage { get; set; }

        [JsonProperty("shortLeverage")]
        [JsonConverter(typeof(StringToIntConverter))]
        public int ShortLeverage { get; set; }

        [JsonProperty("crossMarginLeverage")]
        [JsonConverter(typeof(StringToIntConverter))]
        public int CrossMarginLeverage { get; set; }

        /// <summary>
        /// StringEnumConverter matches the JSON text to a BitGetMarginMode name, and a name the
        /// enum lacks makes deserialization throw.
        /// </summary>
        [JsonProperty("marginMode")]
        [JsonConverter(typeof(StringEnumConverter))]
        public BitGetMarginMode MarginMode { get; set; }
    }
}
