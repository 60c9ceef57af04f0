/*
 * One subscription argument in a request's args list; instId and coin are left out of the JSON
 * when null, while instType and channel are always written.
 */
using Newtonsoft.Json;

namespace Quasania.Core.DataProviders.BitGet.WebSockets
{
    public class Argument
    {
        [JsonProperty("instType")]
        public string InstrumentType { get; set; }
        [JsonProperty("channel")]
        public string Channel { get; set; }
        [JsonProperty("instId", NullValueHandling = NullValueHandling.Ignore)]
        public string InstrumentId { get; set; }
        [JsonProperty("coin", NullValueHandling = NullValueHandling.Ignore)]
        public string Coin { get; set; }
    }
}
