/*
 * Maps a futures ticker JSON object onto three properties, reading "close" into LastPrice and
 * "amount" into Vol24 through StringToDoubleConverter.
 */
using Newtonsoft.Json;
using Quasania.Core.DataProviders.Common.Converters;

namespace Quasania.Core.DataProviders.Htx.Models.Response
{
    /// <summary>
    /// C# names differ from the wire names, so changing a property name needs no change to parsing,
    /// but changing a JsonProperty string does.
    /// </summary>
    public class HtxFuturesTickerInfo
    {
        /// <summary>
        /// 계약 코드
        /// </summary>
        [JsonProperty("contract_code")]
        public string ContractCode { get; set; }

        /// <summary>
        /// 최근 거래가
        /// </summary>
        [JsonProperty("close")]
        [JsonConverter(typeof(StringToDoubleConverter))]
        public double LastPrice { get; set; }

        /// <summary>
        /// 24시간 거래량
        /// </summary>
        [JsonProperty("amount")]
        [JsonConverter(typeof(StringToDoubleConverter))]
        public double Vol24 { get; set; }
    }
}
