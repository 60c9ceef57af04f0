/*
 * Maps one pushed spot balance entry: a currency and its available amount.
 */
using Newtonsoft.Json;
using Quasania.Core.DataProviders.Common.Converters;

namespace Quasania.Core.DataProviders.GateIo.Websockets.Response
{
    /// <summary>A spot balance change of the spot.balances channel.</summary>
    public class SpotBalanceResponse
    {
        [JsonProperty("currency")]
        public string Currency { get; set; }

        /// <summary>
        /// The amount arrives as text, and StringToDoubleConverter turns it into a double.
        /// </summary>
        [JsonProperty("available")]
        [JsonConverter(typeof(StringToDoubleConverter))]
        public double Available { get; set; }
    }
}
